// Stands in for the Unity engine's GameObject: the scene tree, components, activation, lookups and messages; draws nothing.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool template;	// a prefab root from Resources: outside the scene, never active in hierarchy

		public string tag = "Untagged";
		public int layer;

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get; internal set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, null) { Player.roots.Add(this); }

		internal GameObject(string name, Transform parent)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if ((object)parent != null)
			{
				transform._parent = parent;
				parent.children.Add(transform);
			}
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelf || destroyed)
					return false;
				Transform p = transform._parent;
				return (object)p != null ? p.gameObject.activeInHierarchy : !template;
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		/// <summary>The first active object of the scene with that name (depth first).</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Player.SceneObjects())
				if (g.name == name)
					return g;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Player.SceneObjects().FindAll(g => g.tag == tag).ToArray();
		}

		/// <summary>Awake/OnEnable or OnDisable run at once on the behaviours whose activity changes.</summary>
		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy)
				Player.Activate(this, !was);
		}

		/// <summary>Awake (and OnEnable) follow at the next Player.Frame() when the object is active.</summary>
		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		/// <summary>This object and its children, depth first; without includeInactive, inactive objects and their children are left out.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> all = new List<Component>();
			Collect(all, includeInactive);
			return all.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
		}

		internal void Collect(List<Component> all, bool includeInactive = true)
		{
			if (!includeInactive && !activeSelf)
				return;
			all.AddRange(components);
			foreach (Transform t in transform.children)
				t.gameObject.Collect(all, includeInactive);
		}

		/// <summary>The first object of this tree (itself included) with that name, depth first.</summary>
		internal GameObject FindInTree(string name)
		{
			if (this.name == name)
				return this;
			foreach (Transform t in transform.children)
			{
				GameObject g = t.gameObject.FindInTree(name);
				if ((object)g != null)
					return g;
			}
			return null;
		}

		public void SendMessage(string methodName) { Send(methodName, null, false, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, object value) { Send(methodName, value, true, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, options, false); }
		public void BroadcastMessage(string methodName) { Send(methodName, null, false, SendMessageOptions.RequireReceiver, true); }
		public void BroadcastMessage(string methodName, object parameter) { Send(methodName, parameter, true, SendMessageOptions.RequireReceiver, true); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, options, true); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Send(methodName, parameter, true, options, true); }

		private void Send(string method, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
		{
			if (!Deliver(method, arg, hasArg, broadcast) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		// Every MonoBehaviour of the object (Broadcast: then of its active children, depth first) gets one call: with an
		// argument, a one-parameter method that takes it, else the one without parameters; without an argument, the one
		// without parameters, else a one-parameter method with null/default.
		private bool Deliver(string method, object arg, bool hasArg, bool broadcast)
		{
			bool got = false;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed)
					continue;
				MethodInfo zero = null, one = null;
				foreach (MethodInfo m in Player.Methods(c.GetType(), method))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0)
						zero = zero ?? m;
					else if ((object)one == null && (!hasArg || (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))))
						one = m;
				}
				MethodInfo pick = hasArg ? one ?? zero : zero ?? one;
				if ((object)pick == null)
					continue;
				got = true;
				object[] args = null;
				if (pick.GetParameters().Length == 1)
				{
					Type pt = pick.GetParameters()[0].ParameterType;
					args = new object[] { hasArg || !pt.IsValueType ? arg : Activator.CreateInstance(pt) };
				}
				pick.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			if (broadcast)
				foreach (Transform t in transform.children.ToArray())
					if (t.gameObject.activeSelf && t.gameObject.Deliver(method, arg, hasArg, true))
						got = true;
			return got;
		}
	}
}
