/*
 * Object plucked by dragging upward. Between the minigame start and post-game callbacks it can be
 * dragged. OnDragUpdate turns the upward distance from the drag start into a 0 to 1 Ratio that
 * scrubs the Progress animation. Reaching swipeRemoveDist marks it complete, plays Success and the
 * pluck sound, invokes OnPluckedDelegate and dispatches a PluckFeather event. Releasing early
 * resets progress. The pre-game Init sets the renderer's sorting order from height.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
	public class PluckableObject : MinigameEventListener, IDWDraggable, IDWDragConditionCanDrag, IDWDragConditionEnd, ICompletable
	{
		public float Ratio
		{
			get
			{
				return currentSwipeDist / swipeRemoveDist;
			}
		}

		[SerializeField] Animator animator;
		[SerializeField] float swipeRemoveDist;

		[SerializeField] string pullSound;
		[SerializeField] string pluckSound;
		[SerializeField] string releaseSound;

		bool draggable = false;

		public OnPlucked OnPluckedDelegate;

		bool complete = false;

		float currentSwipeDist = 0;
		Vector3 dragStartPos;

		private void Init ()
		{
			// Lower objects draw on top: y = 0 gives order 70, and y = 1 gives 60.
			GetComponentInChildren<SVGImporter.SVGRenderer> (true).sortingOrder = (int)(100 - (transform.position.y + 3) * 10);
		}

        #region IDWDraggable Delegate
        public void OnDragBegin(Vector3 _pos, TouchCamera _camera)
		{
			dragStartPos = _pos;
			AudioController.Play (pullSound);
		}

		override protected void OnDestroy()		// stops pulling sound when minigame is stopped by some means before this is finished
		{
			base.OnDestroy ();

			if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist()) 
			{
				AudioController.Stop (pullSound);
				AudioController.Stop (releaseSound);
				AudioController.Stop (pluckSound);
			} 
		}

		public void OnDragUpdate(Vector3 _pos)
		{
			// Only upward movement counts; a downward drag clamps to 0, and anything past
			// swipeRemoveDist clamps to it.
			currentSwipeDist = _pos.y - dragStartPos.y;
			currentSwipeDist = Mathf.Clamp (currentSwipeDist, 0, swipeRemoveDist);

			// Normalized time Ratio holds the Progress clip at that fraction of its length.
			animator.Play ("Progress", 0, Ratio);

			if (Ratio >= 1)
			{
				animator.Play ("Success");
				AudioController.Stop (pullSound);
				AudioController.Play (pluckSound);
				// Once complete, CanDrag refuses new drags and ShouldDragEnd ends the current one.
				complete = true;
				Completed ();
				if (OnPluckedDelegate != null)
				{
					OnPluckedDelegate (this);
				}
				Observers.minigame.Dispatch<MinigameObserver.PluckFeather> (new MinigameObserver.PluckFeather ()
				{
					feather = this
				});
			}
		}

		public void OnDragEnd(Vector3 _pos)
		{
			if (!complete)
			{
				AudioController.Stop (pullSound);
				AudioController.Play (releaseSound);
				animator.Play ("Reset");
				currentSwipeDist = 0;
				dragStartPos = Vector3.zero;
			}
		}
		
		public bool IsSlippy()
		{
			return false;
		}

		public bool AutoMove()
		{
			return false;
		}

        #endregion

        #region IDWDraggableCondition Delegate
        public bool IsComplete()
		{
			return complete;
		}

        public bool CanDrag()
		{
			return !complete && draggable;
		}

		/// <summary>
		/// The drag also ends when the post-game callback clears draggable.
		/// </summary>
		public bool ShouldDragEnd()
		{
			return complete || !draggable;
		}

        #endregion


        #region Protected Functions
        virtual protected void Completed()
		{
			if (!AudioController.IsPlaying(pluckSound)) AudioController.Play (pluckSound);
		}
        #endregion



        public override System.Action GetMinigamePreGame()
		{
			return Init;
		}

		public override System.Action GetMinigameStarted()
		{
			return () =>
			{
				draggable = true;
			};
		}

		public override System.Action GetMinigamePostGame()
		{
			return () =>
			{
				draggable = false;
			};
		}
	}
}
