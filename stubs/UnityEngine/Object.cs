// Stands in for the Unity engine's Object: names, destroying (a destroyed object equals null), cloning; draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

		public static bool operator ==(Object x, Object y) { return Alive(x) ? (object)x == (object)y : !Alive(y); }
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public override string ToString() { return Alive(this) ? name + " (" + GetType().FullName + ")" : "null"; }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (Alive(obj))
				Player.pending.Add(obj);
		}

		/// <summary>A GameObject goes with its children: OnDisable, then OnDestroy on awoken behaviours, then it is gone.</summary>
		public static void DestroyImmediate(Object obj)
		{
			// A Transform is left alone with no message here, unlike Unity, which logs an error
			// saying a Transform cannot be destroyed.
			if (!Alive(obj) || obj is Transform)
				return;
			GameObject go = obj as GameObject;
			Component one = obj as Component;
			if ((object)go == null && (object)one == null)
			{
				obj.destroyed = true;
				return;
			}
			List<Component> all = new List<Component>();
			if ((object)go != null)
				go.Collect(all);
			else
				all.Add(one);
			foreach (Component c in all)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
					Player.Call(b, "OnDisable");
			}
			foreach (Component c in all)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awoken)
					Player.Call(b, "OnDestroy");
			}
			foreach (Component c in all)
			{
				c.destroyed = true;
				if ((object)go != null)
					c.gameObject.destroyed = true;
			}
			if ((object)go == null)
				one.gameObject.components.Remove(one);
			else if ((object)go.transform._parent != null)
				go.transform._parent.children.Remove(go.transform);
			else
				Player.roots.Remove(go);
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if ((object)go == null && original is Component)
				go = ((Component)original).gameObject;
			if ((object)go == null)
				return (Object)original.MemberwiseClone();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(go, null, map);
			copy.name = go.name + "(Clone)";
			copy.transform.localPosition = go.transform.position;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			Player.roots.Add(copy);
			if (copy.activeInHierarchy)
				Player.Activate(copy, true);
			return map[original];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o is GameObject ? ((GameObject)o).transform : o is Component ? ((Component)o).transform : null;
			if ((object)t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return o;
		}

		/// <summary>Components of the given type (or GameObjects) on active objects in the scene.</summary>
		public static Object[] FindSceneObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in Player.SceneObjects())
			{
				if (type.IsInstanceOfType(g))
					found.Add(g);
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			return found.ToArray();
		}

		private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name, parent);
			g.tag = src.tag;
			g.layer = src.layer;
			g.activeSelf = src.activeSelf;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localScale = src.transform.localScale;
			g.transform.rotation = src.transform.rotation;
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (Component c in src.components)
				if (!(c is Transform))
					map[c] = g.AddComponent(c.GetType());
			foreach (Transform t in src.transform.children)
				CopyTree(t.gameObject, g.transform, map);
			return g;
		}

		// As Unity's serialization: values, strings, engine objects (references into the copied tree point at the
		// copy), arrays and lists of those. Other fields keep what the constructor gave.
		private static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour))
					continue;
				// Private fields are copied as well, with or without SerializeField, unlike Unity,
				// whose Instantiate copies only public fields and those marked SerializeField.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized)
						continue;
					Type ft = f.FieldType;
					object v = f.GetValue(src);
					if (ft.IsArray && ft.GetArrayRank() == 1 && Copied(ft.GetElementType()))
					{
						if (v != null)
						{
							Array a = (Array)((Array)v).Clone();
							for (int i = 0; i < a.Length; i++)
								a.SetValue(Map(a.GetValue(i), map), i);
							v = a;
						}
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Copied(ft.GetGenericArguments()[0]))
					{
						if (v != null)
						{
							IList l = (IList)Activator.CreateInstance(ft);
							foreach (object e in (IList)v)
								l.Add(Map(e, map));
							v = l;
						}
					}
					else if (Copied(ft))
						v = Map(v, map);
					else
						continue;
					f.SetValue(dst, v);
				}
			}
		}

		private static bool Copied(Type t) { return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t); }

		private static object Map(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			Object r;
			return (object)o != null && map.TryGetValue(o, out r) ? r : v;
		}
	}
}
