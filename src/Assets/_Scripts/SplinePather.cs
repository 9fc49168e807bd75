/*
 * Owns a SplineSlider on a Spline and relays the slider's events outward. Awake gives the slider a
 * back-reference plus the two drag options. After that, the slider calls OnDragBegin,
 * OnDragIncrement, OnValueChanged and OnDragEnd, which invoke the public delegates and play
 * sounds. Completion is the slider's value and counts as complete at 1 or more.
 */
using UnityEngine;
using System;

namespace BELMEZA.Minigame
{
    public class SplinePather : MinigameEventListener, ICompletable
    {
        public Action OnDragStartDelegate;
        public Action OnValueChangedDelegate;
        public Action OnDragEndDelegate;

        [SerializeField]
        private SplineSlider pathDrager;

        [SerializeField]
        private Spline pathSpline;

        [SerializeField]
        private bool canGoBackwards = false, releaseReturnsToStart = true;
        [SerializeField]
        private string IncrementSound, dragSound, completeSound;

        public SplineSlider PathSlider
        {
            get { return pathDrager; }
        }

        public Spline Spline
        {
            get { return pathSpline; }
        }

        public float SplineCompletion
        {
            get { return pathDrager.SplineCompletion; }
            set { pathDrager.SplineCompletion = value; }
        }


        private bool complete { get { return pathDrager.SplineCompletion >= 1.0f; } }
        private bool wasComplete;


        // Use this for initialization
        protected override void Awake() 
        {
            base.Awake();
            pathDrager.splinePather = this;
            // These are copied once in Awake, so later changes to the serialized fields do not
            // reach the slider.
            pathDrager.canGoBackwards = canGoBackwards;
            pathDrager.releaseReturnsToStart = releaseReturnsToStart;
        }

        public bool IsComplete()
        {
            return complete;
        }

        internal void OnDragBegin()
        {
            if (OnDragStartDelegate != null)
            {
                OnDragStartDelegate();
            }

            // The drag sound is not restarted if it is already playing.
            if (!AudioController.IsPlaying(dragSound))
            {
                AudioController.Play(dragSound);
            }
        }
        internal void OnDragIncrement()
        {
            AudioController.Play(IncrementSound);
        }
        internal void OnValueChanged()
        {
            if (OnValueChangedDelegate != null)
            {
                OnValueChangedDelegate();
            }

            // wasComplete catches the moment completion first reaches 1. The complete sound plays
            // once per crossing, and dropping back below 1 arms it again.
            if(complete && !wasComplete)
            {
                AudioController.Play(completeSound);
            }
            wasComplete = complete;
        }
        internal void OnDragEnd()
        {
            if (OnDragEndDelegate != null)
            {
                OnDragEndDelegate();
            }

            AudioController.Stop(dragSound);
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
            {
                AudioController.Stop(dragSound);
                AudioController.Stop(completeSound);
            }

        }
    }
}
