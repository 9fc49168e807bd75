// The game's own NodeMap (absent from the scripts): the overworld rail graph made of its child nodes.
using UnityEngine;
using System.Collections.Generic;
using BELMEZA.Minigame;

public class NodeMap : MonoBehaviour
{
	[SerializeField]
	private Node[] safetyNodes = new Node[0];

	private Node[] nodes;
	private List<OverworldStation> trainStations;

	/// <summary>
	/// Every node of the map (its child Node components, inactive ones too); a node's index is its ID
	/// </summary>
	public Node[] Nodes
	{
		get
		{
			if (nodes == null)
				nodes = gameObject.GetComponentsInChildren<Node>(true);
			return nodes;
		}
	}

	/// <summary>
	/// Nodes where the surprise safety minigame can happen
	/// </summary>
	public Node[] SafetyNodes { get { return safetyNodes; } }

	public IEnumerable<OverworldStation> TrainStations
	{
		get
		{
			if (trainStations == null)
			{
				trainStations = new List<OverworldStation>();
				foreach (Node node in Nodes)
				{
					OverworldStation station = node.GetComponent<OverworldStation>();
					if (station)
						trainStations.Add(station);
				}
			}
			return trainStations;
		}
	}

	public Node GetClosestNode(Vector3 _pos)
	{
		Node closest = null;
		float closestDistSqr = float.MaxValue;
		foreach (Node node in Nodes)
		{
			float distSqr = (node.transform.position - _pos).sqrMagnitude;
			if (distSqr < closestDistSqr)
			{
				closest = node;
				closestDistSqr = distSqr;
			}
		}
		return closest;
	}

	public Node GetNodeFromID(int _id)
	{
		if (Nodes.IsValidIndex(_id))
			return Nodes[_id];
		return null;
	}

	public int GetNodeID(Node _node)
	{
		return System.Array.IndexOf(Nodes, _node);
	}

	/// <summary>
	/// Shortest path over the connections of the map holding _from, both ends included.
	/// Cost of a connection is the length of its spline (straight distance without one), the heuristic the straight distance to _to.
	/// </summary>
	public static bool SearchAStar(Node _from, Node _to, ref List<Node> _path)
	{
		_path.Clear();

		NodeMap map = _from.GetComponentInParent<NodeMap>();
		List<Node> open = new List<Node>();
		HashSet<Node> closed = new HashSet<Node>();
		Dictionary<Node, float> costTo = new Dictionary<Node, float>();
		Dictionary<Node, Node> cameFrom = new Dictionary<Node, Node>();

		open.Add(_from);
		costTo[_from] = 0f;

		while (open.Count > 0)
		{
			Node current = open[0];
			float currentEstimate = costTo[current] + Vector3.Distance(current.transform.position, _to.transform.position);
			for (int i = 1 ; i < open.Count ; ++i)
			{
				float estimate = costTo[open[i]] + Vector3.Distance(open[i].transform.position, _to.transform.position);
				if (estimate < currentEstimate)
				{
					current = open[i];
					currentEstimate = estimate;
				}
			}

			if (current == _to)
			{
				for (Node node = _to ; node != _from ; node = cameFrom[node])
					_path.Add(node);
				_path.Add(_from);
				_path.Reverse();
				return true;
			}

			open.Remove(current);
			closed.Add(current);

			foreach (Node next in map.Nodes)
			{
				ConnectionData connection;
				if (closed.Contains(next) || !current.HasConnectionToNode(next, out connection))
					continue;

				float length = connection.splinePath ? connection.splinePath.Length : Vector3.Distance(current.transform.position, next.transform.position);
				float cost = costTo[current] + length;
				float knownCost;
				if (costTo.TryGetValue(next, out knownCost) && knownCost <= cost)
					continue;

				costTo[next] = cost;
				cameFrom[next] = current;
				if (!open.Contains(next))
					open.Add(next);
			}
		}

		return false;
	}
}
