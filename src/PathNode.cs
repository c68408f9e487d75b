using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One node of the walkable grid that ObjectPathFinder builds for AStarHelper.
/// </summary>
public class PathNode
{
	public Vector2 Position;
	public List<PathNode> Connections = new List<PathNode>();
	public bool Invalid;

	public PathNode(Vector2 position)
	{
		Position = position;
	}
}
