using UnityEngine;

/// <summary>
/// Moves an object along a spline based on the distance value.
/// </summary>
[ExecuteInEditMode]
public class SplineMovement : MonoBehaviour 
{
	/// <summary>
	/// The component runs in edit mode, so the slider follows distance while editing too.
	/// </summary>
	[Range(0,1.0f)]
	public float distance = 0f;
	[SerializeField]
	private GameObject slider;
	[SerializeField]
	private Spline spline;
	
	private void Start () 
	{
		
	}
	
	private void Update () 
	{
		if(slider && spline)
		{
			slider.transform.position = spline.GetPositionOnSpline(distance);
			
			// The slider's up axis is aligned to the spline normal at the same distance.
			slider.transform.up = spline.GetNormalToSpline(distance);
        }
		
	}
}
