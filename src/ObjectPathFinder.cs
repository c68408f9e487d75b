using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a grid of PathNodes, one every `step` room pixels, over the current room's walkable table
/// (Room._pixelTable, row 0 at the top) and finds walking paths on it with AStarHelper. A cell is
/// walkable when its table value belongs to an enabled WalkableArea of the room.
/// </summary>
public class ObjectPathFinder : MonoBehaviour
{
	public int step = 5;

	private PathNode[,] _grid;
	private int[,] _component;
	private int[,] _table;
	private int _roomId = -1;

	public void DirtyStart()
	{
		GBV._GBV._opf = this;
		_grid = null;
		_table = null;
		_roomId = -1;
	}

	public void changeGrid(int roomId)
	{
		_roomId = roomId;
		_grid = null;
		Room room = GBV._GBV._rm.getCurrentRoom();
		_table = room._pixelTable;
		if (_table == null)
			return;
		WalkableArea[] areas = room.GetComponentsInChildren<WalkableArea>();
		int w = (_table.GetLength(0) - 1) / step + 1;
		int h = (_table.GetLength(1) - 1) / step + 1;
		_grid = new PathNode[w, h];
		for (int i = 0; i < w; i++)
			for (int j = 0; j < h; j++)
				if (isWalkable(_table[i * step, j * step], areas))
					_grid[i, j] = new PathNode(new Vector2(i * step, j * step));
		for (int i = 0; i < w; i++)
			for (int j = 0; j < h; j++)
			{
				if (_grid[i, j] == null)
					continue;
				for (int di = -1; di <= 1; di++)
					for (int dj = -1; dj <= 1; dj++)
					{
						// Diagonal steps need both side cells free, so paths don't cut corners.
						if ((di != 0 || dj != 0) && node(i + di, j + dj) != null
							&& (di == 0 || dj == 0 || (node(i + di, j) != null && node(i, j + dj) != null)))
							_grid[i, j].Connections.Add(_grid[i + di, j + dj]);
					}
			}
		labelComponents(w, h);
	}

	private static bool isWalkable(int id, WalkableArea[] areas)
	{
		if (id < 0)
			return false;
		foreach (WalkableArea a in areas)
			if (a.WalkableAreaID == id)
				return a.Enabled;
		return false;
	}

	private PathNode node(int i, int j)
	{
		if (i < 0 || j < 0 || i >= _grid.GetLength(0) || j >= _grid.GetLength(1))
			return null;
		return _grid[i, j];
	}

	/// <summary>
	/// Numbers the connected parts of the grid, so a walk to an unreachable spot can end at the
	/// nearest reachable node instead.
	/// </summary>
	private void labelComponents(int w, int h)
	{
		_component = new int[w, h];
		int label = 0;
		Queue<int> open = new Queue<int>();
		for (int i = 0; i < w; i++)
			for (int j = 0; j < h; j++)
			{
				if (_grid[i, j] == null || _component[i, j] != 0)
					continue;
				label++;
				_component[i, j] = label;
				open.Enqueue(i * h + j);
				while (open.Count > 0)
				{
					int c = open.Dequeue();
					int ci = c / h, cj = c % h;
					for (int di = -1; di <= 1; di++)
						for (int dj = -1; dj <= 1; dj++)
							if (node(ci + di, cj + dj) != null && _component[ci + di, cj + dj] == 0)
							{
								_component[ci + di, cj + dj] = label;
								open.Enqueue((ci + di) * h + cj + dj);
							}
				}
			}
	}

	/// <summary>
	/// The nearest node to p (in component `part` when part is not 0); its grid cell in ci, cj.
	/// </summary>
	private PathNode nearest(Vector2 p, int part, out int ci, out int cj)
	{
		PathNode best = null;
		float bestD = float.MaxValue;
		ci = cj = 0;
		for (int i = 0; i < _grid.GetLength(0); i++)
			for (int j = 0; j < _grid.GetLength(1); j++)
			{
				if (_grid[i, j] == null || (part != 0 && _component[i, j] != part))
					continue;
				float d = Vector2.Distance(p, _grid[i, j].Position);
				if (d < bestD)
				{
					bestD = d;
					best = _grid[i, j];
					ci = i;
					cj = j;
				}
			}
		return best;
	}

	/// <summary>
	/// The points to walk through from `from` to `to` (room coordinates), ending at `to` when it is
	/// walkable and reachable, else at the nearest reachable point. A room without a walkable table
	/// gives the straight walk; null means no walkable ground at all.
	/// </summary>
	public List<Vector2> FindPath(Vector2 from, Vector2 to)
	{
		Room room = GBV._GBV._rm.getCurrentRoom();
		if (_table != room._pixelTable || _roomId != RoomManager.ActiveRoom)
			changeGrid(RoomManager.ActiveRoom);
		List<Vector2> result = new List<Vector2>();
		if (_table == null)
		{
			result.Add(to);
			return result;
		}
		int si, sj, gi, gj;
		PathNode start = nearest(from, 0, out si, out sj);
		if (start == null)
			return null;
		PathNode goal = nearest(to, _component[si, sj], out gi, out gj);
		List<PathNode> path = AStarHelper.Calculate(start, goal);
		if (path == null)
			return null;
		Vector2 dir = Vector2.zero;
		for (int k = 1; k < path.Count; k++)
		{
			// Points on a straight stretch are dropped; only the turns are kept.
			Vector2 d = path[k].Position - path[k - 1].Position;
			if (k > 1 && d == dir)
				result[result.Count - 1] = path[k].Position;
			else
				result.Add(path[k].Position);
			dir = d;
		}
		int tx = (int)to.x, ty = (int)to.y;
		bool targetOk = tx >= 0 && ty >= 0 && tx < _table.GetLength(0) && ty < _table.GetLength(1)
			&& isWalkable(_table[tx, ty], GBV._GBV._rm.getCurrentRoom().GetComponentsInChildren<WalkableArea>())
			&& Vector2.Distance(to, goal.Position) <= step * 1.5f;
		if (targetOk)
		{
			if (result.Count > 0)
				result[result.Count - 1] = to;
			else
				result.Add(to);
		}
		else if (result.Count == 0)
		{
			result.Add(goal.Position);
		}
		return result;
	}
}
