/*
 * Finds a route between two PathNode objects over their Connections graph using A* search, with
 * straight-line distance as both the step cost and the estimate to the goal. Calculate keeps an
 * open list and a closed list, plus four dictionaries keyed by node: cost so far, estimate, total
 * score and predecessor. Each round takes the open node with the lowest total score from
 * LowestScore and relaxes its valid neighbours. Once the goal is taken, ReconstructPath walks the
 * predecessor map back into a start-to-goal list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class AStarHelper
{
    /// <summary>
    /// Null and nodes flagged Invalid are treated alike, so callers need no separate null check.
    /// </summary>
    public static bool Invalid(PathNode inNode)
    {
        if (inNode == null || inNode.Invalid)
            return true;
        return false;
    }

    // for path calculation
    private static float Distance(PathNode start, PathNode goal)
    {
        if (Invalid(start) || Invalid(goal))
        {
            // Returning float.MaxValue instead of throwing makes a step to or from a bad node cost
            // more than any real step.
            return float.MaxValue;
        }
        return Vector2.Distance(start.Position, goal.Position);
    }
    // heuristic distance
    private static float HeuristicCostEstimate(PathNode start, PathNode goal)
    {
        // Straight-line distance, the same measure as the step cost, so the estimate never
        // overshoots and the path found is the shortest.
        return Vector2.Distance(start.Position, goal.Position);
    }
    // determines the node with the lowest score
    private static T LowestScore<T>(List<T> openset, Dictionary<T, float> scores)
    {
        // Linear scan; it is only called while the open list is non-empty. Because of the "<="
        // test, ties go to the later entry: with scores 5, 3, 3 it returns index 2.
        int idx = 0; float value = float.MaxValue;
        for (int i = 0; i < openset.Count; i++)
        {
            if (scores[openset[i]] <= value)
            {
                idx = i; value = scores[openset[i]];
            }
        }
        return openset[idx];
    }
    public static List<PathNode> Calculate(PathNode start, PathNode goal)
    {
        List<PathNode> closedset = new List<PathNode>();
        // The open list starts with only the start node. Its cost so far is 0, so its total score
        // equals its estimate.
        List<PathNode> openset = new List<PathNode>(); openset.Add(start);
        Dictionary<PathNode, PathNode> came_from = new Dictionary<PathNode, PathNode>();

        Dictionary<PathNode, float> g_score = new Dictionary<PathNode, float>();
        g_score[start] = 0;

        Dictionary<PathNode, float> h_score = new Dictionary<PathNode, float>();
        h_score[start] = HeuristicCostEstimate(start, goal);

        Dictionary<PathNode, float> f_score = new Dictionary<PathNode, float>();
        f_score[start] = h_score[start];

        while (openset.Count != 0)
        {
            PathNode current = LowestScore<PathNode>(openset, f_score);
            // The goal test uses PathNode's Equals, not reference identity by itself.
            if (current.Equals(goal))
            {
                List<PathNode> result = new List<PathNode>();
                ReconstructPath<PathNode>(came_from, current, ref result);
                return result;
            }

            // Once closed, a node is never reopened, because the loop below skips closed
            // neighbours.
            openset.Remove(current); closedset.Add(current);
            foreach (PathNode neighbor in current.Connections)
            {
                if (Invalid(neighbor) || closedset.Contains(neighbor))
                    continue;

                // Example: if the cost to current is 4 and the neighbour lies 3 away, the
                // tentative cost is 7.
                float tentative_g_score = g_score[current] + Distance(current, neighbor);
                bool tentative_is_better = false;

                // A newly found node is always accepted. An open node is updated only on a
                // strictly lower cost, so an equal-cost route keeps its first predecessor.
                if (!openset.Contains(neighbor))
                {
                    openset.Add(neighbor); tentative_is_better = true;
                }
                else if (tentative_g_score < g_score[neighbor])
                {
                    tentative_is_better = true;
                }

                if (tentative_is_better)
                {
                    came_from[neighbor] = current; g_score[neighbor] = tentative_g_score;
                    h_score[neighbor] = HeuristicCostEstimate(neighbor, goal);
                    f_score[neighbor] = g_score[neighbor] + h_score[neighbor];
                }
            }
        }
        // No route gives null, not an empty list, so callers must check for it.
        return null;
    }

    private static void ReconstructPath<T>(Dictionary<T, T> came_from, T current_node, ref List<T> result)
    {
        // The start node has no predecessor entry, so the recursion ends there and adds nodes in
        // start-to-goal order. For goal←B←start it adds start, then B, then goal. Recursion depth
        // equals path length.
        if (came_from.ContainsKey(current_node))
        {
            ReconstructPath<T>(came_from, came_from[current_node], ref result);
            result.Add(current_node);
        }
        else
        {
            result.Add(current_node);
        }
    }
}
