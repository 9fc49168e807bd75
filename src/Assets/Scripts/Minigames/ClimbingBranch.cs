/*
 * Branch that returns the world position of a random one of its node transforms as a climb target.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class ClimbingBranch : MonoBehaviour
{
	[SerializeField] Transform[] nodeLocs;

	public Vector3 GetTargetLocation()
	{
		Transform t = nodeLocs.GetRandomInArray();

		return t.position;
	}
}
