// Stands in for the Unity player (host-facing, not Unity API): the scene, the frame loop and the draw list; draws nothing.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Player
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> pending = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly Dictionary<Tuple<Type, string>, MethodInfo[]> methods = new Dictionary<Tuple<Type, string>, MethodInfo[]>();
		private static List<string> drawing = new List<string>();
		private static bool layout;
		private static Exception error;

		/// <summary>The last finished frame's GUI/Graphics draw lines.</summary>
		public static List<string> DrawList = new List<string>();

		/// <summary>Set by Application.Quit().</summary>
		public static bool QuitRequested;

		/// <summary>One frame: Awake (and OnEnable) for new behaviours of active objects, Start before the first Update,
		/// Update, a step of each coroutine, OnGUI (Layout, then Repaint), pending Destroys, Input.EndFrame().
		/// An exception in one of these calls does not stop the frame: the first is thrown again at its end, others are
		/// written to the error output.</summary>
		public static void Frame()
		{
			foreach (MonoBehaviour b in Behaviours())
				if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
					Guard(() => Wake(b));
			List<MonoBehaviour> all = Behaviours();
			foreach (MonoBehaviour b in all)
				if (Runs(b) && !b.started)
				{
					b.started = true;
					Guard(() => Call(b, "Start"));
				}
			foreach (MonoBehaviour b in all)
				if (Runs(b) && b.started)
					Guard(() => Call(b, "Update"));
			foreach (Coroutine c in coroutines.ToArray())
				if (Object.Alive(c.owner) && c.owner.gameObject.activeInHierarchy)
					Guard(c.Step);
				else
					c.done = true;
			coroutines.RemoveAll(c => c.done);
			all = Behaviours();
			for (int pass = 0; pass < 2; pass++)
			{
				layout = pass == 0;
				Event.current.type = layout ? EventType.Layout : EventType.Repaint;
				foreach (MonoBehaviour b in all)
					if (Runs(b))
						Guard(() => Call(b, "OnGUI"));
			}
			layout = false;
			for (int i = 0; i < pending.Count; i++)
				Guard(() => Object.DestroyImmediate(pending[i]));
			pending.Clear();
			Input.EndFrame();
			Time.time += Time.deltaTime;
			DrawList = drawing;
			drawing = new List<string>();
			Exception e = error;
			error = null;
			if (e != null)
				ExceptionDispatchInfo.Throw(e);
		}

		private static void Guard(Action call)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				if (error == null)
					error = e;
				else
					Console.Error.WriteLine(e);
			}
		}

		/// <summary>Empties the scene (its objects count as destroyed, no callbacks), forgets loaded resources and resets
		/// Time, Input and the draw list.</summary>
		public static void Reset()
		{
			List<Component> all = new List<Component>();
			foreach (GameObject g in roots)
				g.Collect(all);
			foreach (Component c in all)
				c.destroyed = c.gameObject.destroyed = true;
			roots.Clear();
			pending.Clear();
			coroutines.Clear();
			Resources.Clear();
			Time.time = 0f;
			Time.timeScale = 1f;
			Input.Reset();
			DrawList = new List<string>();
			drawing = new List<string>();
			error = null;
			QuitRequested = false;
		}

		/// <summary>Adds a line to this frame's draw list (GUI and Graphics call it; ignored in OnGUI's Layout pass).</summary>
		public static void Draw(string line)
		{
			if (!layout)
				drawing.Add(line);
		}

		/// <summary>The active objects of the scene, depth first.</summary>
		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject g in roots.ToArray())
				Add(g, found);
			return found;
		}

		private static void Add(GameObject g, List<GameObject> found)
		{
			if (!g.activeSelf || g.destroyed)
				return;
			found.Add(g);
			foreach (Transform t in g.transform.children)
				Add(t.gameObject, found);
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach (GameObject g in SceneObjects())
				foreach (Component c in g.components)
					if (c is MonoBehaviour)
						found.Add((MonoBehaviour)c);
			return found;
		}

		private static bool Runs(MonoBehaviour b) { return b.awoken && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy; }

		private static void Wake(MonoBehaviour b)
		{
			b.awoken = true;
			Call(b, "Awake");
			if (b.enabled)
				Call(b, "OnEnable");
		}

		/// <summary>After the object's activity changed: Awake/OnEnable (on) or OnDisable (off) down its active part.</summary>
		internal static void Activate(GameObject g, bool on)
		{
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if ((object)b == null || b.destroyed)
					continue;
				if (on && !b.awoken)
					Wake(b);
				else if (b.awoken && b.enabled)
					Call(b, on ? "OnEnable" : "OnDisable");
			}
			foreach (Transform t in g.transform.children.ToArray())
				if (t.gameObject.activeSelf)
					Activate(t.gameObject, on);
		}

		/// <summary>Calls the behaviour's method of that name without parameters, if it has one.</summary>
		internal static void Call(MonoBehaviour b, string name)
		{
			foreach (MethodInfo m in Methods(b.GetType(), name))
				if (m.GetParameters().Length == 0)
				{
					m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
		}

		/// <summary>The instance methods of that name with at most one parameter, public or not, the most derived first.</summary>
		internal static MethodInfo[] Methods(Type type, string name)
		{
			Tuple<Type, string> key = Tuple.Create(type, name);
			MethodInfo[] found;
			if (!methods.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
							list.Add(m);
				methods[key] = found = list.ToArray();
			}
			return found;
		}
	}
}
