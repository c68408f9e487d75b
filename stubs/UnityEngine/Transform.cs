// Stands in for the Unity engine's Transform: parent, children and placement (position ignores rotation and scale); draws nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		internal Transform() { }

		/// <summary>The parent's position plus localPosition.</summary>
		public Vector3 position
		{
			get { return (object)_parent != null ? _parent.position + localPosition : localPosition; }
			set { localPosition = (object)_parent != null ? value - _parent.position : value; }
		}

		public Vector3 lossyScale { get { return (object)_parent != null ? Vector3.Scale(_parent.lossyScale, localScale) : localScale; } }

		/// <summary>Keeps the world position; null puts the object among the scene's roots.</summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				if ((object)_parent == (object)value)
					return;
				GameObject g = gameObject;
				bool was = g.activeInHierarchy;
				Vector3 p = position;
				if ((object)_parent != null)
					_parent.children.Remove(this);
				else
					Player.roots.Remove(g);
				_parent = value;
				if ((object)value != null)
					value.children.Add(this);
				else
				{
					g.template = false;
					Player.roots.Add(g);
				}
				position = p;
				if (was != g.activeInHierarchy)
					Player.Activate(g, !was);
			}
		}

		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>The first direct child with that name, or null.</summary>
		public Transform FindChild(string name)
		{
			foreach (Transform t in children)
				if (t.gameObject.name == name)
					return t;
			return null;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

		/// <summary>The children as they are when the loop starts.</summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
