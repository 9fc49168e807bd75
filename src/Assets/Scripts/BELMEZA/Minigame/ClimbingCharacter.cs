/*
 * Moves a character between target points in a hop. SetTargetLocation records the destination and
 * starts a jump if the character is idle. Update then sets position each frame, with x lerped
 * linearly and y shaped by jumpCurve, until the character is within 0.1 units of the target; it
 * then snaps onto the target and returns to Idle. Landing clears the animator's IsJumping flag,
 * invokes OnCharacterLandedDelegate and flips the scale to face treeX. Init must run before the
 * first jump so that speed and treeX are set.
 */
using UnityEngine;
using BELMEZA.Minigame;

namespace BELMEZA.Minigame
{
	public class ClimbingCharacter : MinigameEventListener
	{
		public enum ClimingState
		{
			Idle,
			Jumping,
		}

		[SerializeField] Animator anim;
		[SerializeField] AnimationCurve jumpCurve;

		public System.Action OnCharacterLandedDelegate  { get; set; }

		public ClimbingCharacter.ClimingState ClimbingState
		{
			get;
			private set;
		}

		protected override void Awake ()
		{
			base.Awake ();
			ClimbingState = ClimbingCharacter.ClimingState.Idle;
		}

		/// <summary>
		/// Speed is in world units per second of fixed time, so a jump's duration is its start
		/// distance divided by speed.
		/// </summary>
		float speed;
		Vector3 targetLoc;
		float treeX;
		float jumpDist;
		float jumpStartTime;
		Vector3 jumpStartPos;

		public void Init (MinigameOutdoorsClimbing _minigame, float _speed, float _treeX)
		{
			speed = _speed;
			treeX = _treeX;

			if (transform.position.x < _treeX)
			{
				transform.localScale = new Vector3 (1, 1, 1);
			}
			else
			{
				transform.localScale = new Vector3 (-1, 1, 1);
			}
		}

		void Update ()
		{
			switch (ClimbingState)
			{
			case ClimingState.Idle:
				break;

			case ClimingState.Jumping:
			if (Vector3.Distance (transform.position, targetLoc) > 0.1f)
			{
				// Example: a 3-unit jump at speed 6 lasts 0.5 s, so 0.25 s after the start the
				// progress is 0.5; Mathf.Lerp clamps x at the target once the progress passes 1.
				float jumpDuration = jumpDist / speed;
				float timeDif = Time.fixedTime - jumpStartTime;
				float percentageLinear = timeDif / jumpDuration;

				float x = Mathf.Lerp (jumpStartPos.x, targetLoc.x, percentageLinear);
				float y = Mathf.Lerp (jumpStartPos.y, targetLoc.y, jumpCurve.Evaluate (percentageLinear));

				transform.position = new Vector3 (x, y, transform.position.z);
			}
			else
			{
				transform.position = targetLoc;
				SetClimbingState (ClimingState.Idle);
			}
			break;
			}
		}

		public void SetTargetLocation (Vector3 _loc)
		{
			targetLoc = _loc;
			// A new target set mid-jump only replaces targetLoc; the jump keeps its start point,
			// start time and distance, so it heads for the new point over the old duration.
			if (ClimbingState == ClimingState.Idle)
			{
				SetClimbingState (ClimingState.Jumping);
			}
		}

		private void SetClimbingState (ClimingState _state)
		{
			ClimbingState = _state;

			switch (ClimbingState)
			{
			case ClimingState.Idle:
				anim.SetBool ("IsJumping", false);
				if (OnCharacterLandedDelegate != null)
				{
					OnCharacterLandedDelegate ();
				}

				// Scale x is 1 when left of the tree and -1 when right of it.
				if (transform.position.x < treeX)
				{
					transform.localScale = new Vector3 (1, 1, 1);
				}
				else
				{
					transform.localScale = new Vector3 (-1, 1, 1);
				}

				break;
			case ClimingState.Jumping:
				anim.SetBool ("IsJumping", true);

				//Setup the lerp data;
				jumpStartPos = transform.position;
				jumpStartTime = Time.fixedTime;
				jumpDist = Vector3.Distance (jumpStartPos, targetLoc);

				break;
			}
				

		}
	}
}
