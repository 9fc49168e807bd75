/*
 * A tap-timing target. Show starts a countdown in which a line-drawn ring shrinks from an outer to
 * an inner radius. A tap on the collider after that shrink counts as success, and an earlier tap
 * counts as failure. If no tap arrives before the delay, clickable and extra times have all
 * passed, it times out. Outcomes go out through the three delegates. A failure hides the object at
 * once, while a success plays a tap animation whose event calls TapAnimOver to hide it.
 * touchCamera must be set before taps can be tested.
 */
using UnityEngine;
using System;
using BELMEZA.Minigame;

namespace BELMEZA.Minigame
{
    [RequireComponent(typeof(CircleCollider2D), typeof(LineRenderer))]
    public class KumbayaIndicator : MinigameEventListener
    {
        public delegate void OnSuccessFail(KumbayaIndicator indicator);

        public OnSuccessFail OnSuccessDelegate;
        public OnSuccessFail OnFailDelegate;
        public OnSuccessFail OnTimedOutDelegate;

        [SerializeField] private Animator animator = null;
        [SerializeField] private GameObject sparkles = null;

        [SerializeField] private float innerRadius;
        [SerializeField] private float outerRadius;

        private float timeStarted;

        private float delayTime;
        private float clickableTime;
        private float extraTime;

        internal TouchCamera touchCamera;

        private Collider2D myCollider;
        private LineRenderer lineRenderer;

        public float TimeSinceStarted
        {
            get
            {
                return Time.fixedTime - timeStarted;
            }
        }

        private float timeElapsedTillClickRatio
        {
            get
            {
                // This fraction of the delay goes past 1 once the delay is over, which is why the
                // ring only lerps while still inside the delay.
                return (Time.fixedTime - timeStarted) / delayTime;
            }
        }

        public bool IsCountingDown { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            myCollider = GetComponent<CircleCollider2D>();
            lineRenderer = GetComponent<LineRenderer>();
        }

        public void Show(float inDelayTime, float inClickableTime, float inExtraTime)
        {
            sparkles.SetActive(false);
            animator.Rebind();
            gameObject.SetActive(true);
            timeStarted = Time.fixedTime;
            delayTime = inDelayTime;
            clickableTime = inClickableTime;
            extraTime = inExtraTime;
            IsCountingDown = true;
            lineRenderer.enabled = true;
        }

        void MinigameUpdate()
        {
            if (IsCountingDown)
            {
                Vector3[] points = new Vector3[10];

                float range = innerRadius;
                
                if (TimeSinceStarted <= delayTime)
                {
                    // With outerRadius 2, innerRadius 1 and delayTime 1 s, the ring radius is 1.5
                    // at 0.5 s and stays at 1 after the delay.
                    range = Mathf.Lerp(outerRadius, innerRadius, timeElapsedTillClickRatio);
                }

                // GetCirclePoints replaces the array with 41 points, matching positionCount. The
                // centre is offset by -1 on z.
                GetCirclePoints(ref points, 40, range, transform.position + new Vector3(0, 0, -1.0f));

                lineRenderer.positionCount = 41;
                lineRenderer.SetPositions(points);

                // With delay 1, clickable 0.5 and extra 0.25 s, a tap between 1 and 1.75 s
                // succeeds and a timeout fires after 1.75 s.
                if ((TimeSinceStarted) > delayTime + clickableTime + extraTime)
                {
                    Failed(true);
                }

                if ((TimeSinceStarted) > delayTime)
                {
                    sparkles.SetActive(true);
                }

                if (Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI())
                {
                    Vector2 pos = touchCamera.Get3DPos(Input.mousePosition);
                    if (myCollider.OverlapPoint(pos))
                    {
                        Clicked();
                    }
                }
            }
        }

        void Clicked()
        {
            if (TimeSinceStarted > delayTime)
            {
                Success();
            }
            else
            {
                Failed(false);
            }
        }

        /// <summary>
        /// IsCountingDown is cleared before the delegate runs, so handlers see the indicator as
        /// finished. The object stays active until the Tapped animation calls TapAnimOver.
        /// </summary>
        void Success()
        {
            IsCountingDown = false;

            OnSuccessDelegate?.Invoke(this);

            lineRenderer.enabled = false;

            animator.SetTrigger("Tapped");
            AudioController.Play("UI_Select");
            sparkles.SetActive(false);
        }

        //Animation callback.
        public void TapAnimOver()
        {
            gameObject.SetActive(false);
        }

        void Failed(bool TimedOut)
        {
            IsCountingDown = false;
            
            if (TimedOut)
            {
                OnTimedOutDelegate?.Invoke(this);
            }
            else
            {
                OnFailDelegate?.Invoke(this);
            }      

            TapAnimOver();
        }

        public override Action GetMinigameUpdate()
        {
            return MinigameUpdate;
        }

        protected void GetCirclePoints(ref Vector3[] points, int numSegments, float radius, Vector3 center)
        {
            // Using one more point than there are segments closes the loop, because the last point
            // lands at 2π, on top of the first.
            points = new Vector3[numSegments + 1];

            var angle = 2 * Mathf.PI / numSegments;
            float theta = 0f;
            for (int i = 0; i < numSegments + 1; i++)
            {
                var x = radius * Mathf.Cos(theta);
                var y = radius * Mathf.Sin(theta);
                Vector3 pos = new Vector3(x, y, 0);
                points[i] = pos + center;
                theta += angle;
            }
        }
    }
}
