using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the views in use. A view is loaded from Resources/views/view{id} the first time it is
/// asked for and kept under this object; MainScript's clean-up destroys the unused ones and removes
/// them from _views.
/// </summary>
public class Views : MonoBehaviour
{
	public SortedList<int, View> _views = new SortedList<int, View>();

	public void DirtyStart()
	{
		GBV._GBV.views = this;
		// Views placed under this object in the prefab are taken as they are.
		foreach (View v in GetComponentsInChildren<View>())
		{
			if (!_views.ContainsKey(v.ID))
			{
				v.DirtyStart();
				_views[v.ID] = v;
			}
		}
	}

	/// <summary>
	/// Returns the view with this number, loading it when needed; null (with an error) when there
	/// is no such view resource. Numbers below 1 mean "no view" and give null quietly.
	/// </summary>
	public static View Get(int id)
	{
		if (id < 1)
			return null;
		// Characters start before Views.DirtyStart has run, so the object is found by name then.
		Views views = GBV._GBV.views != null ? GBV._GBV.views : GameObject.Find("Views").GetComponent<Views>();
		View view;
		if (views._views.TryGetValue(id, out view) && view != null)
			return view;
		Object prefab = Resources.Load("views/view" + id, typeof(GameObject));
		if (prefab == null)
		{
			Debug.LogError("View not found: " + id);
			return null;
		}
		GameObject go = (GameObject)Instantiate(prefab);
		go.name = "view" + id;
		go.transform.parent = views.transform;
		view = go.GetComponent<View>();
		view.ID = id;
		view.DirtyStart();
		views._views[id] = view;
		return view;
	}
}
