/*
 * Places the object at a normalized distance along a spline, clamped to 0 to 1, and faces it along
 * the tangent unless the tangent is zero.
 */
using UnityEngine;

public class SplineFollower : MonoBehaviour
{
	[SerializeField] protected Spline followSpline;

	public float currentDist { get; private set; }

	public void SetDistance(float _dist)
	{
		_dist = Mathf.Clamp01(_dist);
		currentDist = _dist;
		transform.position = followSpline.GetPositionOnSpline(currentDist);
		Vector3 tangent = followSpline.GetTangentToSpline(currentDist);
		if(tangent != Vector3.zero)
			transform.forward = tangent;
	}
}
