/*
 * A lead segment advances by speed divided by spline length per second; for example, speed 10 on a
 * length of 100 adds 0.1. A follower sits Seperation units behind its leader's current distance.
 */
using UnityEngine;

public class TrainSegment : SplineFollower
{
	[SerializeField] GameObject trainArt;
	public GameObject TrainArt { get { return trainArt; } }
	public TrainSegment FollowSegment { get; private set; }
	public float Seperation { get; private set; }

	public void SetFollowSegment(TrainSegment _segment, float _seperation)
	{
		FollowSegment = _segment;
		Seperation = _seperation;
	}

	public void UpdateDistance(float _speed)
	{
		if (FollowSegment == null)
		{
			SetDistance(currentDist + ((_speed / followSpline.Length) * Time.deltaTime));
		}
		else
			SetDistance(FollowSegment.currentDist - (Seperation / followSpline.Length));
	}

}
