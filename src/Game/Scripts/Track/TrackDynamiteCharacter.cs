/*
 * Rotates a draggable character while it is being dragged, taking the z angle from armRotationByY
 * at its current height.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class TrackDynamiteCharacter : MinigameEventListener, IDWDraggable
    {
        [SerializeField] AnimationCurve armRotationByY;

        public void OnDragBegin( Vector3 _pos, TouchCamera _camera )
        {
        }

        public void OnDragUpdate( Vector3 _pos )
        {
            // Uses the transform's own y, not the drag position passed in.
            transform.rotation = Quaternion.Euler( new Vector3( 0, 0, armRotationByY.Evaluate( transform.position.y ) ) );
        }

        public void OnDragEnd( Vector3 _pos )
        {
        }

        /// <summary>
        /// These return fixed answers to the draggable interface.
        /// </summary>
        public bool AutoMove()
        {
            return true;
        }
        public bool IsSlippy()
        {
            return false;
        }
    }
}
