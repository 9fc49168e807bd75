/*
 * A river obstacle that drifts horizontally at a set speed and bobs vertically along a curve when
 * landed on. The river minigame places it with SetTargetAtTime, which also sets its draw order by
 * row. Each minigame update then moves it and, while it is bobbing, overrides its height until the
 * curve's last key time has passed.
 */
using BELMEZA.Minigame;
using SVGImporter;
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class RiverObstacle : MinigameEventListener
    {
        [SerializeField]
        private AnimationCurve bobCurve = null;
        [SerializeField]
        private SVGRenderer objectRenderer = null;
        [SerializeField]
        private SVGRenderer waveRenderer = null;
        [SerializeField]
        private string bobSound;

        private BoxCollider2D boxCollider;
        private float moveSpeed;
        private float bobStartTime;
        private bool isBobbing;
        private float bobEndTime;
        private float bobStartY;

        protected override void Awake()
        {
            base.Awake();
            moveSpeed = 0.0f;
            boxCollider = GetComponent<BoxCollider2D>();

        }

        void MinigameUpdate()
        {

            transform.position += new Vector3(moveSpeed, 0.0f, 0.0f) * Time.deltaTime;

            if (isBobbing)
            {
                // The curve gives an offset from the height where bobbing began, sampled by the
                // seconds elapsed since Bob.
                transform.position = new Vector3(transform.position.x, bobStartY + bobCurve.Evaluate(Time.fixedTime - bobStartTime), transform.position.z);
                if (Time.fixedTime > bobEndTime)
                {
                    StopBobbing();
                }
            }

        }

        /// <summary>
        /// Places the obstacle back along its path so that it reaches targetX after the given time.
        /// For example, targetX 0, time 2 and speed 3 give a start x of -6. A negative speed
        /// mirrors the sprite on x.
        /// </summary>
        public void SetTargetAtTime(MinigameOutdoorsRiver riverMinigame, int row, float targetX, float time, float speed)
        {
            moveSpeed = speed;

            if (moveSpeed < 0)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }

            transform.position = new Vector3(targetX - time * speed, riverMinigame.GetRowHeight(row), 0.0f);

            if (objectRenderer)
            {
                // Rows lower on screen draw on top: a row 1.5 units from the bottom gets order
                // 2850, and its wave gets 2851.
                objectRenderer.sortingOrder = 3000 - (int)(riverMinigame.GetRowHeightFromBottom(row) * 100);
            }

            if (waveRenderer)
            {
                waveRenderer.sortingOrder = 3000 - (int)(riverMinigame.GetRowHeightFromBottom(row) * 100) + 1;
            }
        }

        public void Bob()
        {
            AudioController.Play(bobSound);
            bobStartTime = Time.fixedTime;
            isBobbing = true;
            bobStartY = transform.position.y;
            // Bobbing lasts until the time of the curve's last key.
            bobEndTime = bobCurve.keys[bobCurve.length - 1].time + bobStartTime;
        }

        public void StopBobbing()
        {
            isBobbing = false;
            // Restores the height from before the bob, so the obstacle returns exactly to its
            // lane.
            transform.position = new Vector3(transform.position.x, bobStartY, transform.position.z);
        }

        public Bounds GetBounds()
        {
            return boxCollider.bounds;
        }

        public override System.Action GetMinigameUpdate()
        {
            return MinigameUpdate;
        }
    }
}
