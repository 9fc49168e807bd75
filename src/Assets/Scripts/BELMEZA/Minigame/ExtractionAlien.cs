using UnityEngine;
using BELMEZA.Utility;

namespace BELMEZA.Minigame
{
    /// <summary>
    /// Follows the pointer while held, then drops under gravity on release and is destroyed
    /// dropKillTime seconds later. A gravityScale of 0 means "still held".
    /// </summary>
    public class ExtractionAlien : MinigameEventListener
    {
        Vector3 startScale = Vector3.one; //the scale we started at. needed so we can mess with our scale while doing animations
        Vector3 posLastFrame = Vector3.zero; //so we can get velocity if the player flicks

        [SerializeField] Animator animator;
        [SerializeField] Rigidbody2D rigidBody;
        float lerpSpeed = 0.3f;

        [SerializeField] AnimationCurve moveScaleCurve;
        bool playingScaleCurve; //if we are playing the animation curve. used to prevent us doing work if we aren't playing an animation curve
        float moveScaleStartTime, moveScaleTotalTime; //start and total time of playing animation curve
        float dropKillTime = 2; //kill us this amount of time after we've been dropped

        internal TouchCamera touchCam;

        protected override void Awake()
        {
            base.Awake();

            rigidBody.gravityScale = 0; //awake to start to get physics system to turn off simulation so we don't bounce around

            if ( ExtensionMethods.RandomBool() )
            { //flip sprite 50% of time
                transform.localScale = new Vector3( -1, transform.localScale.y, transform.localScale.z );
            }
            startScale = transform.localScale;
            // The curve needs at least one key, or indexing the last key throws. Its last key's
            // time is how long the scale animation plays.
            moveScaleTotalTime = moveScaleCurve.keys[moveScaleCurve.keys.Length - 1].time;
        }

        void Start()
        {
            PlayScaleCurve();
        }

        void Update()
        {
            //move the scale curve
            if ( playingScaleCurve )
            {
                // Uses Time.fixedTime, the same clock PlayScaleCurve stamps, so the curve starts
                // at time 0.
                transform.localScale = startScale * moveScaleCurve.Evaluate( Time.fixedTime - moveScaleStartTime );
                if ( Time.fixedTime > moveScaleStartTime + moveScaleTotalTime )
                {
                    StopPlayingScaleCurve();
                }
            }

            Vector3 pos = touchCam.Get3DPos( Input.mousePosition );
            pos.z = 0; //keep on level plane
            // Release is handled only while gravityScale is 0. Setting it to 7 below stops both
            // this block and the follow block from running again.
            if ( rigidBody.gravityScale == 0 && Input.GetMouseButtonUp( 0 ) )
            {
                rigidBody.gravityScale = 7; //turn on gravity
                animator.SetTrigger( "Dropped" );
                // Not divided by deltaTime, so this is the last frame's step times 7. For example,
                // a 0.2-unit move gives a velocity of 1.4.
                rigidBody.velocity = ( pos - posLastFrame ) * 7; //transfer final velocity into the rigidbody when we let go
                Destroy( gameObject, dropKillTime ); //kill us a little bit after we are dropped
            }
            if ( rigidBody.gravityScale == 0 )
            { //want to move ourselves if physics is off and we haven't been dropped
                // Each frame closes 30% of the remaining gap to the pointer. A 1-unit gap becomes
                // 0.7, then 0.49.
                transform.position = Vector3.Lerp( transform.position, pos, lerpSpeed );
                // Updated only while held, so the release step compares against the last held
                // frame.
                posLastFrame = pos;
            }
        }

        void PlayScaleCurve()
        {
            moveScaleStartTime = Time.fixedTime;
            playingScaleCurve = true;
        }
        void StopPlayingScaleCurve()
        {
            playingScaleCurve = false;
            transform.localScale = startScale;
        }
    }
}
