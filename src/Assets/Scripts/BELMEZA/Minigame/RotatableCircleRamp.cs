/*
 * A draggable circle that starts at a random angle. It completes, and hides itself, once a drag
 * brings it within snapRotationBias degrees of upright.
 */
using UnityEngine;
using BELMEZA.Minigame;

namespace BELMEZA.Minigame
{
    [RequireComponent(typeof(CircleCollider2D))]
    public class RotatableCircleRamp : RotatableCircle
    {
        [SerializeField]
        private float minRandomRotation;
        [SerializeField]
        private float maxRandomRotation;

        [SerializeField]
        private float snapRotationBias;

        protected override void Awake()
        {
            base.Awake();
            transform.rotation = Quaternion.Euler(0, 0, Random.Range(minRandomRotation, maxRandomRotation));
        }

        public override void OnDragUpdate(Vector3 _pos)
        {
            base.OnDragUpdate(_pos);
            // Maps the angle into -180..180. For example, 350° becomes -10°, which with
            // snapRotationBias 15 falls inside the window and completes.
            float angle = Mathf.Repeat(transform.rotation.eulerAngles.z + 180f, 360f) - 180f;

            if (angle > -snapRotationBias)
            {
                if (angle < snapRotationBias)
                {
                    Complete();
                }
            }
        }

        public override void Complete()
        {
            base.Complete();
            gameObject.SetActive(false);
        }
    }

}
