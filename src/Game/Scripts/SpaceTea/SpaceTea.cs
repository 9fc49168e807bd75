using UnityEngine;

namespace BELMEZA.Minigame
{
    /// <summary>
    /// Accelerates away from the player while staying on screen. The screen is assumed to be
    /// centred on x and y of 0.
    /// </summary>
    public class SpaceTea : MinigameEventListener
    {
        [SerializeField] float acceleration;
        [SerializeField] float maxVelocity;

        Camera screenBoundsCamera;

        /// <summary>
        /// Unit vector from the player to the tea. It is zero when the two coincide.
        /// </summary>
        Vector3 fromPlayer { get { return ( transform.position - playerTrans.position ).normalized; } }
        Transform playerTrans; //need this to avoid the player

        Vector3 velocity;

        public void Init( float _acceleration, float _maxVelocity, Transform _playerTrans, Camera _screenBoundsCamera )
        {
            playerTrans = _playerTrans;
            acceleration = _acceleration;
            maxVelocity = _maxVelocity;
            screenBoundsCamera = _screenBoundsCamera;
        }

        void UpdateTea()
        {
            CalcVelocityAvoidPlayer();
            transform.position += velocity * Time.deltaTime;
            Vector3 unclampedPos = transform.position;
            // If clamping moved the tea by more than 0.01 on an axis, that axis's velocity is
            // zeroed so the tea does not keep pressing into the edge.
            transform.position = transform.position.ClampVectorToScreen2D( Vector2.one * 2, null );
            if ( Mathf.Abs( transform.position.x - unclampedPos.x ) > 0.01f )
            {
                velocity.x = 0;
            }
            if ( Mathf.Abs( transform.position.y - unclampedPos.y ) > 0.01f )
            {
                velocity.y = 0;
            }
        }

        void CalcVelocityAvoidPlayer()
        {
            Vector3 accVector = Vector3.zero;
            bool goLeft = true;
            bool goRight = true;
            bool goUp = true;
            bool goDown = true;
            // Probes one unit ahead with a 2.1 margin, slightly wider than the 2 used for
            // clamping, so a direction closes before the clamp engages.
            if ( !screenBoundsCamera.CameraContainsPointOrthographic( Vector2.one * 2.1f, transform.position + Vector3.left ) )
            {
                goLeft = false; //if we can't move left we don't move left
            }
            if ( !screenBoundsCamera.CameraContainsPointOrthographic( Vector2.one * 2.1f, transform.position + Vector3.right ) )
            {
                goRight = false; //same but for right
            }
            if ( !screenBoundsCamera.CameraContainsPointOrthographic( Vector2.one * 2.1f, transform.position + Vector3.up ) )
            {
                goUp = false; //up
            }
            if ( !screenBoundsCamera.CameraContainsPointOrthographic( Vector2.one * 2.1f, transform.position + Vector3.down ) )
            {
                goDown = false; //down
            }
            //can't move towards player if we'll go off screen
            if ( Mathf.Abs( transform.position.x - playerTrans.position.x ) < 1 )
            { //we'll only be avoiding the player if they are within one unit of us
                if ( playerTrans.position.x < transform.position.x )
                { //that means we will only keep going left if the player isn't less than our x position
                    // When the player is within one unit on x, the direction toward the player is
                    // closed.
                    goLeft = false;
                }
                else
                {
                    goRight = false;
                }
            }
            if ( Mathf.Abs( transform.position.y - playerTrans.position.y ) < 1 )
            { //basically same as the above but for y instead of x
                if ( playerTrans.position.y < transform.position.y )
                {
                    goDown = false;
                }
                else
                {
                    goUp = false;
                }
            }
            if ( goLeft )
            {
                if ( playerTrans.position.x < transform.position.x )
                { //but we want to run past the enemy if the player is in that direction. in this case we only care about x because the avoidance direction rules are all taken care of above
                    if ( playerTrans.position.x < 0 )
                    { //don't go to the left if the player is to the left and on the left side of the screen, if we have a way to the right we'll get pushed there
                        // The player is on the left half and left of the tea, so going left would
                        // mean running back past them.
                        goLeft = false;
                    }
                }
            }
            if ( goRight )
            {
                if ( playerTrans.position.x > transform.position.x )
                {
                    if ( playerTrans.position.x > 0 )
                    { //same as the above but for right side of screen
                        goRight = false;
                    }
                }
            }
            if ( goUp )
            { //same as left and right, but for up/down
                if ( playerTrans.position.y > transform.position.y )
                {
                    if ( playerTrans.position.y > 0 )
                    {
                        goUp = false;
                    }
                }
            }
            if ( goDown )
            {
                if ( playerTrans.position.y < transform.position.y )
                {
                    if ( playerTrans.position.y < 0 )
                    {
                        goDown = false;
                    }
                }
            }
            //now we have final choices of which directions point we can move towards
            //now to pick the best direction to accelerate towards
            if ( goLeft && goRight )
            {
                //then we'll want to move towards the player as long as he isn't too close because if the player is too close then we accept our options and move anyway
                if ( Mathf.Abs( playerTrans.position.x - transform.position.x ) > 3.2 )
                {
                    // Takes the whole away-from-player vector. Its y survives only if neither
                    // vertical direction is open, because the vertical block below otherwise
                    // overwrites it.
                    accVector = fromPlayer;
                }
                else if ( playerTrans.position.x < 0 )
                {
                    accVector.x = 1;
                }
                else
                {
                    accVector.x = -1;
                }
            }
            else if ( goLeft )
            {
                accVector.x = -1;
            }
            else if ( goRight )
            {
                accVector.x = 1;
            }
            //same for vertical direction:
            if ( goUp && goDown )
            {
                if ( Mathf.Abs( playerTrans.position.y - transform.position.y ) > 3.2 )
                {
                    accVector.y = fromPlayer.y;
                }
                else if ( playerTrans.position.y < 0 )
                {
                    accVector.y = 1;
                }
                else
                {
                    accVector.y = -1;
                }
            }
            else if ( goUp )
            {
                accVector.y = 1;
            }
            else if ( goDown )
            {
                accVector.y = -1;
            }
            // For example, acceleration 10 over 0.02 seconds adds 0.2 per axis. A diagonal
            // accVector adds about 0.28 in total before the clamp.
            velocity += acceleration * accVector * Time.deltaTime;
            velocity = Vector3.ClampMagnitude( velocity, maxVelocity );
        }

        public override System.Action GetMinigameUpdate()
        {
            return UpdateTea;
        }
    }
}
