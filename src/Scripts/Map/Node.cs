// The game's own Node (absent from the scripts): a node of the overworld rail graph.
using UnityEngine;
using System.Collections.Generic;

public class Node : MonoBehaviour
{
	[SerializeField]
	private List<ConnectionData> connections = new List<ConnectionData>();

	/// <summary>
	/// Finds the connection from this node to another: one declared here, or a two-way one declared on the other node
	/// </summary>
	public bool HasConnectionToNode(Node _other, out ConnectionData _data)
	{
		foreach (ConnectionData connection in connections)
		{
			if (connection.nodeB == _other)
			{
				_data = connection;
				return true;
			}
		}

		foreach (ConnectionData connection in _other.connections)
		{
			if (connection.nodeB == this && connection.IsTwoWay())
			{
				_data = connection;
				return true;
			}
		}

		_data = null;
		return false;
	}
}
