/*
 * Builds a train route spline between two nodes: SetDestination asks GetPathBetween for the A*
 * node sequence, which fills NodeList with each node's cumulative distance and gathers the spline
 * nodes of every connection crossed; the old route copies are then destroyed by ClearSpline and
 * replaced through AppendNode before the spline is rebuilt.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(Spline))]
public class NodeSplinePath : MonoBehaviour
{
	public List<NodePathData> NodeList;

	protected Spline pathSpline;
	protected List<SplineNode> lastSegment = new List<SplineNode>();

	protected class PathData
	{
		public Spline Spline;
		public bool Reversed;
		public PathData(Spline _spline, bool _reversed) { Spline = _spline; Reversed = _reversed; }
	}
	public class NodePathData
	{
		public Node Node;
		public float NodeDistance;
		public NodePathData(Node _node, float _nodeDistance) { Node = _node; NodeDistance = _nodeDistance; }
	}


	/// <summary>
	/// Total distance in meters from start of path to end of path
	/// </summary>
	/// <value>The length.</value>
	public float Length { get; private set; }
	public float BufferLength { get; private set; }

	/// <summary>
	/// The node from which this train path starts
	/// </summary>
	/// <value>From node.</value>
	public Node FromNode { get; private set; }

	/// <summary>
	/// The node to which this train path ends
	/// </summary>
	/// <value>To node.</value>
	public Node TargetNode { get; private set; }


    void Awake()
    {
        Length			= 0;
        BufferLength	= 0;
        pathSpline		= GetComponent<Spline>();

        NodeList		= new List<NodePathData>();
    }
	
	//======================== MAIN FUNCTIONS ==========================
	/// <summary>
	/// Calculates a path between two nodes
	/// </summary>
	/// <param name="_fromNode">The starting node</param>
	/// <param name="_toNode">The destination node</param>
	public virtual void SetDestination(Node _fromNode, Node _toNode)
	{
		// Skips the search when both endpoints match the current route.
		if (_toNode == TargetNode && _fromNode == FromNode)
			return;

		List<SplineNode> splineNodes = new List<SplineNode>();
		bool available = GetPathBetween(_fromNode, _toNode, out NodeList, out splineNodes);

		if (available)
		{
			ClearSpline();

			foreach (SplineNode splineNode in splineNodes)
			{
				AppendNode(splineNode);
			}

			Length = 0;
			if (NodeList.Count > 0)
				Length = NodeList[NodeList.Count - 1].NodeDistance;

			TargetNode = _toNode;
		}

		// Runs even when no path was found, leaving the previous route nodes in place.
		pathSpline.UpdateSpline();
	}

	bool GetPathBetween(Node _from, Node _to, out List<NodePathData> _outNodes, out List<SplineNode> _outSplineNodes)
	{
		// The caller passes NodeList as this out argument, so the NodeList.Add calls below fill
		// the same list assigned here.
		_outNodes = new List<NodePathData>();
		_outSplineNodes = new List<SplineNode>();

		float dist = 0;
		List<Node> nodes = new List<Node>();
		bool success = NodeMap.SearchAStar(_from, _to, ref nodes);

		if (success)
		{
			for (int i = 0 ; i < nodes.Count ; ++i)
			{
				NodeList.Add(new NodePathData(nodes[i], dist));
				if (nodes.IsValidIndex(i + 1))
				{
					ConnectionData conData;
					nodes[i].HasConnectionToNode(nodes[i + 1], out conData);
					// Distances accumulate, so with connections of 5 and 3 the nodes get 0, 5 and
					// 8, and SetDestination takes 8 as Length.
					dist += conData.splinePath.Length;

					List<SplineNode> startNodes = new List<SplineNode>(conData.splinePath.splineNodesArray);
					// A two-way connection entered from nodeB is walked backwards, so its spline
					// nodes are reversed.
					if (conData.IsTwoWay() && conData.nodeB == nodes[i])
						startNodes.Reverse();

					// Every segment after the first drops its first spline node, so two 4-node
					// connections yield 4 + 3 = 7 route nodes.
					int index = i == 0 ? 0 : 1;
					for (int j = index ; j < startNodes.Count ; ++j)
					{
						_outSplineNodes.Add(startNodes[j]);
					}
				}
			}
		}
		return success;
	}

	void SetLastSegment(Spline _segment, bool _reverse = false)
	{
		if (_segment == false)
			return;

		lastSegment.Clear();
		List<SplineNode> nodes = new List<SplineNode>(_segment.SplineNodes);

		if (_reverse)
			nodes.Reverse();

		foreach (SplineNode node in nodes)
		{
			lastSegment.Add(node);
		}
	}

	void AppendNode(SplineNode _node)
	{
		// Copies the source node under pathSpline at the same world position, so the connection's
		// own spline keeps its nodes.
		SplineNode newNode = Instantiate(_node, pathSpline.transform);
		newNode.transform.position = _node.transform.position;
		pathSpline.splineNodesArray.Add(newNode);
	}

	void ClearSpline()
	{
		while(pathSpline.splineNodesArray.Count > 0)
		{
			SplineNode temp = pathSpline.splineNodesArray[0];
			pathSpline.splineNodesArray.RemoveAt(0);
			Destroy(temp.gameObject);
		}
	}
}
