using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the drawing order of the room on the z of the transforms (a smaller z is nearer to the
/// camera): BACKGROUND-layer objects just in front of the room's background, then the characters
/// of the room, its objects and walk-behinds by baseline (the lower on screen, the nearer), then
/// objects of the GUI-like layers. A character or object that ignores walk-behinds comes in front
/// of the walk-behinds that would hide it. The inventory close-up's objects are ordered likewise
/// in front of its own z. Everything lies between the room's z - 1 and z - 1 - 0.01 * count.
/// </summary>
public class RenderOrderManager
{
	public static RenderOrderManager instance = new RenderOrderManager();

	private class Drawn
	{
		public Transform t;
		public int group, baseline, rank;
		public bool walkBehind, ignoresWalkBehinds;
	}

	private Room _room, _closeUp;
	private Object_o[] _objects, _closeUpObjects;
	private WalkBehind[] _walkBehinds;
	private readonly List<Drawn> _list = new List<Drawn>();

	public void StartOrderManager()
	{
		_room = null;
		_closeUp = null;
	}

	/// <summary>
	/// After a room change: reads the rooms' objects and walk-behinds again and orders at once.
	/// </summary>
	public void Reset()
	{
		StartOrderManager();
		UpdateOrderManager();
	}

	public void UpdateOrderManager()
	{
		if (GBV._GBV == null || GBV._GBV._rm == null || GBV._GBV._rm._activeroom == null)
			return;
		RoomManager rm = GBV._GBV._rm;
		Room room = rm._activeroom.GetComponent<Room>();
		if (room != _room || _objects == null)
		{
			_room = room;
			_objects = room.GetComponentsInChildren<Object_o>();
			_walkBehinds = room.GetComponentsInChildren<WalkBehind>();
		}
		_list.Clear();
		foreach (Object_o o in _objects)
			if (o != null)
				add(o.transform, o._renderLayer, o.Baseline, 1, false, o.IgnoreWalkbehinds);
		foreach (WalkBehind w in _walkBehinds)
			if (w != null)
				add(w.transform, w._renderLayer, w.Baseline, 0, true, false);
		if (GBV._GBV.characters != null)
		{
			foreach (Character c in GBV._GBV.characters._characters.Values)
			{
				if (c != null && c._currentRoomID == RoomManager.ActiveRoom)
					add(c.transform, c._renderLayer, c.Baseline != 0 ? c.Baseline : c.Y,
						c._renderLayer == BaseObjectClass.RenderLayer.PLAYER ? 3 : 2, false, c.IgnoreWalkbehinds);
			}
		}
		order(room.transform.position.z);

		if (rm.inventoryCloseUpOpen && rm._inventoryCloseUp != null)
		{
			Room closeUp = rm._inventoryCloseUp.GetComponent<Room>();
			if (closeUp != _closeUp || _closeUpObjects == null)
			{
				_closeUp = closeUp;
				_closeUpObjects = closeUp.GetComponentsInChildren<Object_o>();
			}
			_list.Clear();
			foreach (Object_o o in _closeUpObjects)
				if (o != null)
					add(o.transform, o._renderLayer, o.Baseline, 1, false, false);
			order(closeUp.transform.position.z);
		}
	}

	private void add(Transform t, BaseObjectClass.RenderLayer layer, int baseline, int rank, bool walkBehind, bool ignores)
	{
		Drawn d = new Drawn();
		d.t = t;
		d.group = layer == BaseObjectClass.RenderLayer.BACKGROUND ? 0 : (layer <= BaseObjectClass.RenderLayer.WALKBEHIND ? 1 : (int)layer);
		d.baseline = baseline;
		d.rank = rank;
		d.walkBehind = walkBehind;
		d.ignoresWalkBehinds = ignores;
		_list.Add(d);
	}

	private void order(float roomZ)
	{
		// Insertion sort keeps equal entries in their order.
		for (int i = 1; i < _list.Count; i++)
		{
			Drawn d = _list[i];
			int j = i - 1;
			while (j >= 0 && after(_list[j], d))
			{
				_list[j + 1] = _list[j];
				j--;
			}
			_list[j + 1] = d;
		}
		// Ignoring ones go just in front of the last walk-behind of their group; taken from the
		// front down, so they keep their order among themselves.
		for (int i = _list.Count - 1; i >= 0; i--)
		{
			Drawn d = _list[i];
			if (!d.ignoresWalkBehinds)
				continue;
			int last = -1;
			for (int j = i + 1; j < _list.Count; j++)
				if (_list[j].walkBehind && _list[j].group == d.group)
					last = j;
			if (last > i)
			{
				_list.RemoveAt(i);
				_list.Insert(last, d);
			}
		}
		for (int i = 0; i < _list.Count; i++)
		{
			Vector3 p = _list[i].t.position;
			_list[i].t.position = new Vector3(p.x, p.y, roomZ - 1f - i * 0.01f);
		}
	}

	/// <summary>
	/// True when a is drawn after (in front of) b.
	/// </summary>
	private static bool after(Drawn a, Drawn b)
	{
		if (a.group != b.group)
			return a.group > b.group;
		if (a.baseline != b.baseline)
			return a.baseline > b.baseline;
		return a.rank > b.rank;
	}
}
