/*
 * Copies a target's x, y or both onto this object every frame and always keeps this object's own
 * z. An optional offset is captured once in Awake so the starting gap to the target is kept.
 */
using UnityEngine;

/// <summary>
/// Will set this object's position to the target's position
/// </summary>
public class TrackObject2D : MonoBehaviour 
{
	private enum TrackType {XOnly, YOnly, Both}

	[SerializeField]
	private Transform target;
	[SerializeField]
	private TrackType trackType;

	private Vector3 offset = Vector3.zero;
    [SerializeField]
    private bool keepOriginalOffset = true;

	#region MONOBEHAVIOUR
	void Awake()
	{
        offset = Vector3.zero;

        if (keepOriginalOffset)
        {
            // The gap is measured once, at load. For example, this object at (3,1) with the target
            // at (1,1) gives an offset of (2,0), so it stays 2 units right of the target. When
            // this flag is set, target must already be assigned.
            offset = transform.position - target.position;
        }
	}

	void Update()
	{
		switch(trackType)
		{
			case TrackType.Both:
				transform.position = new Vector3(target.position.x + offset.x, target.position.y + offset.y, transform.position.z);
				break;

			case TrackType.XOnly:
				transform.position = new Vector3(target.position.x + offset.x, transform.position.y, transform.position.z);
				break;

			case TrackType.YOnly:
				transform.position = new Vector3(transform.position.x, target.position.y + offset.y, transform.position.z);
				break;
		}
	}
	#endregion
}
