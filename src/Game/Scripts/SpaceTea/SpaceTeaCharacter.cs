/*
 * Steers the player character by device tilt. Input.acceleration feeds a capped velocity, the
 * position is kept on screen, and the character is rotated according to where it sits relative to
 * the tea.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class SpaceTeaCharacter : MinigameEventListener
    {
        [SerializeField] float acceleration;
        [SerializeField] float maxVelocity;

        Transform teaTrans;
        Vector3 velocity;

        public void Init( float _acceleration, float _maxVelocity, Transform _teaTrans )
        {
            acceleration = _acceleration;
            teaTrans = _teaTrans;
            maxVelocity = _maxVelocity;
        }

        void MinigameUpdate()
        {
            velocity += Input.acceleration * acceleration * Time.deltaTime;
            velocity = Vector3.ClampMagnitude( velocity, maxVelocity );
            // z is zeroed after the clamp, so the cap applies to the full 3D tilt vector while the
            // movement stays 2D.
            velocity.z = 0; //stay in 2d
            transform.position += velocity * Time.deltaTime;
            Vector3 unclampedPos = transform.position;
            transform.position = transform.position.ClampVectorToScreen2D( Vector2.one * 2, null );
            // A shift above 0.01 means the screen clamp pushed that axis back, so its speed is
            // dropped and the character does not keep pressing into the edge.
            if ( Mathf.Abs( transform.position.x - unclampedPos.x ) > 0.01f )
            {
                velocity.x = 0;
            }
            if ( Mathf.Abs( transform.position.y - unclampedPos.y ) > 0.01f )
            {
                velocity.y = 0;
            }

            float x = transform.position.x - teaTrans.position.x;
            float y = transform.position.y - teaTrans.position.y;
            // Angle in degrees of the direction from the tea to the character, offset by 30. A
            // character directly to the right of the tea gets -30.
            float rotationZ = Mathf.Atan2( y, x ) * 180 / Mathf.PI;
            transform.rotation = Quaternion.Euler( 0f, 0f, rotationZ - 30 );
        }

        public override System.Action GetMinigameUpdate(){
            return MinigameUpdate;
        }
    }
}
