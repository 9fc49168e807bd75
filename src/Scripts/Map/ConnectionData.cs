// The game's own ConnectionData (absent from the scripts): a rail from one overworld node to another.
using UnityEngine;

[System.Serializable]
public class ConnectionData
{
	/// <summary>
	/// The rail, its spline nodes running from the node declaring this connection to nodeB
	/// </summary>
	public Spline splinePath;
	public Node nodeB;
	[SerializeField]
	private bool twoWay = true;

	public bool IsTwoWay()
	{
		return twoWay;
	}
}
