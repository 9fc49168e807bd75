/*
 * Connects two end points by a drag from one to the other. Both ends redirect their drag events to
 * this object, and the drag anchors at whichever end is nearer the touch. While dragging, a line
 * runs from the anchor to the pointer. The drag completes when the pointer comes within three
 * times the opposite end's collider radius. Completion swaps in the active sprite, triggers
 * Connect and disables both ends; after that, CanDrag refuses new drags.
 */
using UnityEngine;
using BELMEZA.Minigame;

public class DragConnector : MonoBehaviour, ICompletable, IDWDraggable, IDWDragConditionEnd, IDWDragConditionCanDrag 
{
	[SerializeField] SpriteRenderer spriteRenderer;
	[SerializeField] Sprite activeSprite;
	[SerializeField] Animator connectionAnim;
	[SerializeField] LineRenderer lineRenderer;
	[SerializeField] private string startDragSound = "DWTD_Bungee_Sfx_RopeStretch_opt1";

	[SerializeField] DragEventListener endA;
	[SerializeField] DragEventListener endB;

	CircleCollider2D endACollider;
	CircleCollider2D endBCollider;
	float dragSnapRadius;

	Vector3 dragStartPos = Vector3.zero;
	Vector3 currentDragPos = Vector3.zero;
	Vector3 dragEndPos = Vector3.zero;

	bool complete = false;
	bool beingDragged = false;

	void Start() 
	{
		endA.RegisterDragEventRedirect(gameObject);
		endB.RegisterDragEventRedirect(gameObject);
		endACollider = endA.GetComponent<CircleCollider2D>();
		endBCollider = endB.GetComponent<CircleCollider2D>();
	}

	void Update()
	{
		if(beingDragged && lineRenderer)
		{
			lineRenderer.enabled = true;
			lineRenderer.SetPosition(0, dragStartPos);
			lineRenderer.SetPosition(1, currentDragPos);
		}
	}

	public bool IsComplete ()
	{
		return complete;
	}

	public void OnDragBegin (Vector3 _startPos, TouchCamera _dragCamera)
	{
		beingDragged = true;
		FindDragEndPos(_startPos);
		currentDragPos = _startPos;
	}

	private void FindDragEndPos(Vector3 _startPos)
	{
		// Squared distances compare the same way as distances; the nearer end becomes the anchor,
		// and the other end's collider radius sets the snap range.
		if (Vector3.SqrMagnitude (_startPos - endA.transform.position) < Vector3.SqrMagnitude (_startPos - endB.transform.position))
		{
			dragStartPos = endA.transform.position;
			dragEndPos = endB.transform.position;
			dragSnapRadius = endBCollider.radius;
		}
		else
		{
			dragStartPos = endB.transform.position;
			dragEndPos = endA.transform.position;
			dragSnapRadius = endACollider.radius;
		}
		// The anchor, the target and the live drag position all share z = -1, so the line's points
		// sit at one depth.
		dragStartPos.z = -1;
		dragEndPos.z = -1;
	}

	public void OnDragUpdate (Vector3 _pos)
	{
		currentDragPos = _pos;
		currentDragPos.z = -1;
		if(!AudioController.IsPlaying(startDragSound)) AudioController.Play( startDragSound );
	}

	public void OnDragEnd (Vector3 _pos)
	{
		beingDragged = false;
		if(lineRenderer) lineRenderer.enabled = false;
	}

	public bool AutoMove ()
	{
		return false;
	}

	public bool IsSlippy ()
	{
		return false;
	}

	public bool ShouldDragEnd ()
	{
		// Example: a radius of 0.5 snaps within 1.5 units. Completion is recorded only here, so it
		// happens only when the drag system polls this check.
		if (Vector3.Distance (currentDragPos, dragEndPos) < dragSnapRadius * 3)
		{
			complete = true;
			OnComplete ();
			return true;
		}

		return false;
	}

	protected virtual void OnComplete ()
	{

		if (spriteRenderer)
		{
			spriteRenderer.enabled = true;
			spriteRenderer.sprite = activeSprite;
		}

		if (connectionAnim)
		{
			connectionAnim.SetTrigger ("Connect");
		}

		endA.enabled = false;
		endB.enabled = false;
	}

	public bool CanDrag ()
	{
		return !complete;
	}
}
