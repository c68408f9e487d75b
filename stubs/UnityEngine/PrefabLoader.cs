// Stands in for the Unity engine's prefab assets: builds a prefab from Resources/<path>.xml; draws nothing.
//
// The format:
//   <GameObject name="Rooms" tag="Untagged" layer="0" active="true" position="0,0,0" scale="1,1,1">
//     <RoomManager />
//     <GameObject name="child" position="10,20,0">
//       <Sprite _RealWidth="320" _RealHeight="200" _tex="res:rooms/bg_17" />
//       <BoxCollider size="32,16,1" center="0,0,0" />
//     </GameObject>
//   </GameObject>
// - A GameObject element's attributes: name, tag, layer (number or layer name), active (default true),
//   position (localPosition "x,y,z"), scale (localScale "x,y,z").
// - Child <GameObject> elements are children; every other element is a component of the type of that simple
//   class name (any loaded assembly), added in document order.
// - A component element's attributes set its fields (public or private, inherited ones too) or settable
//   properties by name. Values: int, float, double, bool, string; enums by name; Vector2/Vector3 "x,y[,z]";
//   Color "r,g,b[,a]"; Rect "x,y,width,height"; arrays and List<T> as "a|b|c".
// - A GameObject, Transform or component field names a GameObject of this prefab (the first by name, depth
//   first) and takes it, or its component of the field's type; "res:path" takes the prefab at that resource path
//   instead. A Texture, Texture2D, AudioClip or TextAsset field loads the resource at that path ("res:" optional).
// - An unknown type, member, object or resource throws a UnityException naming the file.
// The prefab is an inactive template outside the scene: Instantiate puts a copy of it into the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace UnityEngine
{
	public static class PrefabLoader
	{
		private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		public static GameObject Load(string file)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			List<KeyValuePair<Component, XmlAttribute>> values = new List<KeyValuePair<Component, XmlAttribute>>();
			GameObject root = Build(doc.DocumentElement, null, values, file);
			root.template = true;
			foreach (KeyValuePair<Component, XmlAttribute> v in values)
			{
				try
				{
					Set(v.Key, v.Value.Name, v.Value.Value, root);
				}
				catch (Exception e)
				{
					throw new UnityException(file + ": " + v.Key.name + "/" + v.Key.GetType().Name + "." + v.Value.Name + ": " + e.Message);
				}
			}
			return root;
		}

		private static GameObject Build(XmlElement e, Transform parent, List<KeyValuePair<Component, XmlAttribute>> values, string file)
		{
			GameObject g = new GameObject(e.HasAttribute("name") ? e.GetAttribute("name") : "GameObject", parent);
			if (e.HasAttribute("tag"))
				g.tag = e.GetAttribute("tag");
			string layer = e.GetAttribute("layer");
			if (layer != "")
			{
				int n;
				g.layer = int.TryParse(layer, out n) ? n : LayerMask.NameToLayer(layer);
			}
			g.activeSelf = !e.HasAttribute("active") || bool.Parse(e.GetAttribute("active"));
			if (e.HasAttribute("position"))
				g.transform.localPosition = (Vector3)Parse(typeof(Vector3), e.GetAttribute("position"), null);
			if (e.HasAttribute("scale"))
				g.transform.localScale = (Vector3)Parse(typeof(Vector3), e.GetAttribute("scale"), null);
			foreach (XmlNode n in e.ChildNodes)
			{
				XmlElement c = n as XmlElement;
				if (c == null)
					continue;
				if (c.Name == "GameObject")
				{
					Build(c, g.transform, values, file);
					continue;
				}
				Type t = FindType(c.Name);
				if (t == null)
					throw new UnityException(file + ": no component type " + c.Name);
				Component k = g.AddComponent(t);
				foreach (XmlAttribute a in c.Attributes)
					values.Add(new KeyValuePair<Component, XmlAttribute>(k, a));
			}
			return g;
		}

		private static void Set(Component k, string member, string value, GameObject root)
		{
			BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = k.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(member, all);
				if (f != null)
				{
					f.SetValue(k, Parse(f.FieldType, value, root));
					return;
				}
				PropertyInfo p = t.GetProperty(member, all);
				if (p != null && p.CanWrite)
				{
					p.SetValue(k, Parse(p.PropertyType, value, root));
					return;
				}
			}
			throw new UnityException("no such field or settable property");
		}

		private static object Parse(Type t, string s, GameObject root)
		{
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				string[] parts = s == "" ? new string[0] : s.Split('|');
				IList list = t.IsArray ? (IList)Array.CreateInstance(et, parts.Length) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < parts.Length; i++)
					if (t.IsArray)
						list[i] = Parse(et, parts[i], root);
					else
						list.Add(Parse(et, parts[i], root));
				return list;
			}
			if (t == typeof(string))
				return s;
			if (t.IsEnum)
				return Enum.Parse(t, s, true);
			if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Rect))
			{
				float[] v = Array.ConvertAll(s.Split(','), x => float.Parse(x, CultureInfo.InvariantCulture));
				if (t == typeof(Vector2))
					return new Vector2(v[0], v[1]);
				if (t == typeof(Vector3))
					return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
				if (t == typeof(Color))
					return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
				return new Rect(v[0], v[1], v[2], v[3]);
			}
			if (typeof(Object).IsAssignableFrom(t))
				return Reference(t, s, root);
			return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}

		private static Object Reference(Type t, string s, GameObject root)
		{
			if (s == "")
				return null;
			bool res = s.StartsWith("res:");
			if (res)
				s = s.Substring(4);
			Object o;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				GameObject g = res ? (GameObject)Resources.Load(s, typeof(GameObject)) : root.FindInTree(s);
				if ((object)g == null)
					throw new UnityException((res ? "no prefab " : "no object named ") + s);
				o = t == typeof(GameObject) ? g : (Object)g.GetComponent(t);
				if ((object)o == null)
					throw new UnityException(s + " has no " + t.Name);
				return o;
			}
			o = Resources.Load(s, t);
			if ((object)o == null)
				throw new UnityException("no " + t.Name + " resource " + s);
			return o;
		}

		/// <summary>The Component type of that simple name in the loaded assemblies (or in those they reference).</summary>
		private static Type FindType(string name)
		{
			Type found;
			for (int pass = 0; pass < 2 && !types.TryGetValue(name, out found); pass++)
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					foreach (AssemblyName r in a.GetReferencedAssemblies())
						if (pass == 1 && !r.Name.StartsWith("System") && !r.Name.StartsWith("Microsoft"))
							try { Assembly.Load(r); } catch (Exception) { }
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (a != typeof(Component).Assembly && !Array.Exists(a.GetReferencedAssemblies(), r => r.Name == "Stubs"))
						continue;
					Type[] all;
					try { all = a.GetTypes(); }
					catch (ReflectionTypeLoadException e) { all = e.Types; }
					foreach (Type t in all)
						if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !types.ContainsKey(t.Name))
							types[t.Name] = t;
				}
			}
			types.TryGetValue(name, out found);
			return found;
		}
	}
}
