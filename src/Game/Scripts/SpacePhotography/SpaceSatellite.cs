/*
 * Turns a rotating satellite into a laser emitter that is on only while its own receiver is
 * powered. Each Update it raycasts along its up axis on the LaserBeams layer, powers the receiver
 * it hits and unpowers the one it hit before. This is how power passes from satellite to satellite
 * through their receivers. The beam is drawn with a LineRenderer whose width pulses over time, and
 * an optional impact effect is placed at the end point.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    [RequireComponent( typeof( LineRenderer ) )]
    public class SpaceSatellite : RotatableCircle
    {
        public bool PoweredOn
        {
            get
            {
                return myReciever.Powered;
            }
        } //satellite is powered only if receiver is powered
        public SatelliteReciever HittingReciever { get; private set; }

        [SerializeField] Transform startPoint;
        [SerializeField] GameObject impactFX;

        [SerializeField] AnimationCurve lineWidthCurve;

        [SerializeField] SatelliteReciever myReciever;

        [SerializeField] Animator anim;

        LineRenderer lineRenderer;
        Vector3 hitLocation = Vector3.zero; //global position

        protected override void Awake()
        {
            base.Awake();
            lineRenderer = GetComponent<LineRenderer>();

            // The width curve is sampled with the ever-growing Time.fixedTime, so PingPong makes
            // it repeat back and forth.
            lineWidthCurve.postWrapMode = WrapMode.PingPong;

            // Starts with the beam hidden. InitSatellite only pushes the receiver state to its
            // animator, so this call sets the initial beam visibility.
            OnPowerChanged( false );
            myReciever.InitSatellite( this );
        }

        protected override void Update()
        {
            base.Update();
            CheckHit();
            // The beam end is pushed to z 1, and the impact effect sits 0.5 in front of it.
            hitLocation.z = 1;
            lineRenderer.SetPositions( new Vector3[] { startPoint.position, hitLocation } );
            float width = lineWidthCurve.Evaluate( Time.fixedTime );
            lineRenderer.startWidth = width;
            lineRenderer.endWidth = width;

            if ( !impactFX )
            {
                return;
            }

            // Points the effect's up axis back toward the emitter, within the xy plane.
            Vector3 impactLook = startPoint.position - hitLocation;
            impactLook.z = 0;
            impactFX.transform.up = impactLook;
            impactFX.transform.position = new Vector3( hitLocation.x, hitLocation.y, hitLocation.z - 0.5f ); //render in front
        }

        void CheckHit()
        {
            if ( PoweredOn )
            { //we are powered on
                int layerMask = LayerMask.GetMask( "LaserBeams" );
                RaycastHit2D hit = Physics2D.Raycast( startPoint.position, transform.up, 1000, layerMask );

                SatelliteReciever prevHit = HittingReciever;
                SatelliteReciever curHit = null;
                if ( hit.collider )
                {
                    curHit = hit.collider.GetComponent<SatelliteReciever>();
                    if ( curHit )
                    {
                        // Skips a receiver whose satellite is beaming at our own receiver, so two
                        // satellites facing each other cannot keep each other powered.
                        if (!curHit.OwningSatellite || curHit.OwningSatellite.HittingReciever != myReciever ) //they aren't hitting us
                        {

                            if ( prevHit != null && prevHit != curHit )
                            {
                                prevHit.Powered = false;
                            }
                            HittingReciever = curHit;
                            curHit.Powered = true;

                            hitLocation = hit.point;
                            return;
                        }
                    }
                }

                // Reached when the ray hits nothing or no eligible receiver. Losing the target
                // unpowers the previous receiver, which switches off that receiver's satellite
                // through OnPowerChanged and so on down the chain.
                if ( prevHit != null && prevHit != curHit )
                {
                    prevHit.Powered = false;
                }
                HittingReciever = null;

            }
            else if ( HittingReciever != null )
            {
                HittingReciever.Powered = false;
                HittingReciever = null;
            }
            // Used when the satellite is unpowered and when the ray misses, so the line and the
            // effect still get an end point 1000 units along up.
            hitLocation = transform.position + transform.up * 1000; //do stuff as if we just hit 1000 units away
        }

        public void OnPowerChanged( bool _newPower )
        {
            if ( _newPower ) AudioController.Play( "LaserSatellite_Laser_Connect" );
            // If either reference is missing, the method returns after the sound and leaves the
            // beam as it was.
            if ( !lineRenderer || !impactFX )
            { //extra check if the editor is inline live debugging in the editor . . . 
                return;
            }
            if ( _newPower )
            {
                lineRenderer.enabled = true;
            }
            else
            {
                lineRenderer.enabled = false;
            }
        }

        public override System.Action GetMinigamePostGame(){
            // Runs after the game and stops the satellite's rotation by setting its direction to
            // Stuck.
            return () => {
                RotationDir = RotateDirection.Stuck;
            };
        }
    }
}
