// Stands in for the Unity engine's Behaviour: a component that can be switched off; draws nothing.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		private bool _enabled = true;

		/// <summary>Only enabled behaviours get Start, Update and OnGUI; a change on an awoken, active one calls OnEnable/OnDisable.</summary>
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				MonoBehaviour b = this as MonoBehaviour;
				if ((object)b != null && b.awoken && gameObject.activeInHierarchy)
					Player.Call(b, value ? "OnEnable" : "OnDisable");
			}
		}
	}
}
