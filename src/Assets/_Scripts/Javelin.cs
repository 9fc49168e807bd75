using UnityEngine;
using SVGImporter;

/// <summary>
/// Represents a Javelin- Calling Init will make him fall at the target point (from above, but invisible) at the target random speed and scale
/// </summary>
public class Javelin : MonoBehaviour 
{
	[SerializeField]
	private float fallTime, fallSpeed;
	[SerializeField]
	private Animator anim;
    [SerializeField]
    private SVGRenderer svgRenderer;

	private Vector3 targetPos;
	private bool grounded;

	public void Init(Vector3 _targetPos, float _scale)
	{
        transform.localScale = (Vector3.one * _scale);

        transform.position = _targetPos;
        // The javelin starts fallSpeed*fallTime above the target, so it lands after about
        // fallTime. For example, a speed of 10 and a time of 0.5 start it 5 units up.
        transform.position += Vector3.up * (fallSpeed * fallTime);
		targetPos = _targetPos;

        // The animation is frozen until HitGround.
        anim.speed = 0.0f;
        AudioController.Play("Track_Javelin_Land");

        // The cast truncates scale*100; for example, 0.757 gives 75. Larger javelins draw on top.
        svgRenderer.sortingOrder = (int)(_scale * 100.0f);
    }

	private void Update()
	{
        if(!grounded)
		{
            transform.position = Vector3.MoveTowards(transform.position, targetPos, fallSpeed * Time.deltaTime);
        
            // Within 0.1 of the target, the javelin snaps onto it and lands once.
            if(Vector3.Distance(transform.position, targetPos) <= 0.1f)
            {
                transform.position = targetPos;
                grounded = true;
			
				HitGround();
            }
		}
	}

	private void HitGround()
	{
        anim.speed = 1f;  
    }
}
