/*
 * Simulates a sunbather whose front and back each keep their own tan progress, and only the side
 * facing up advances. A caller drives it by calling UpdateTanning each frame and reading the
 * returned state. The state moves from Tanning to Sparkling to Smoking to Burning as progress
 * passes the tuning thresholds. Tapping flips the body and steps the state back one stage, while
 * Burning is final. isPerfectlyTanned is set once both sides sit between the sparkle and burn
 * thresholds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class TanningCharacter : MonoBehaviour
    {
        [Header("Hierarchy")]
        [SerializeField] Animator anim;
        [SerializeField] SVGImporter.SVGRenderer bodyRenderer;
        [SerializeField] Transform spawnedChildLocator;

        [Header("Prefabs")]
        [SerializeField] GameObject sparklePrefab;
        [SerializeField] GameObject smokePrefab;
        [SerializeField] GameObject firePrefab;

        [SerializeField] AnimationCurve tanningCurve;

        public enum States { Tanning, Sparkling, Smoking, Burning }
        States state;
        public bool isPerfectlyTanned { get; private set; }

        GameObject sparkle;
        GameObject smoke;
        GameObject fire;

        float tintProgressFront;
        float tintProgressBack;
        /// <summary>
        /// Reads and writes the progress of whichever side currently faces up.
        /// </summary>
        float tintProgress
        {
            get
            {
                return isFaceDown ? tintProgressBack : tintProgressFront;
            }
            set
            {
                if ( isFaceDown )
                {
                    tintProgressBack = value;
                }
                else
                {
                    tintProgressFront = value;
                }
            }
        }
        /// <summary>
        /// Seconds left before progress advances again. Every state change resets it to
        /// stateChangeDelay.
        /// </summary>
        float tanDelay;
        bool isFaceDown;

        float tanSpeed;

        [Header("Gameplay Tuning")]

        [SerializeField] float tanToSparkleProgress = 0.8f;
        [SerializeField] float sparkleToSmokeProgress = 1.2f;
        [SerializeField] float smokeToBurnProgress = 1.8f;

        [SerializeField] float stateChangeDelay = 0.25f;

        [SerializeField] Color untannedTintColor = Color.white;
        [SerializeField] Color tannedTintColor = new Color( 1, .5f, 0 );
        [SerializeField] Color burntColor = Color.black;

        void Awake()
        {
            sparkle = Instantiate( sparklePrefab, spawnedChildLocator );
            smoke = Instantiate( smokePrefab, spawnedChildLocator );
            fire = Instantiate( firePrefab, spawnedChildLocator );

            tintProgressFront = tintProgressBack = 0;
            isFaceDown = false;

            bodyRenderer.color = untannedTintColor;
            isPerfectlyTanned = false;

            SetState( States.Tanning );
        }

        public void Init( float _tanDelay, float _tanSpeed )
        {
            // Replaces the delay that Awake's SetState set, so the first pause is the caller's
            // value.
            tanDelay = _tanDelay;
            tanSpeed = _tanSpeed;
        }

        void SetState( States _state )
        {
            state = _state;

            // Exactly one effect is active at a time, and none while Tanning.
            sparkle.SetActive( state == States.Sparkling );
            smoke.SetActive( state == States.Smoking );
            fire.SetActive( state == States.Burning );

            if ( state == States.Burning )
            {
                isPerfectlyTanned = false;
                AudioController.Play( "Tanning_Fail" );
                StartCoroutine( Burn() );
            }

            tanDelay = stateChangeDelay;
        }

        IEnumerator Burn()
        {
            float burnProgress = 0;
            while ( burnProgress < 1 )
            {
                // Takes 100 frames. Each frame lerps from the current color by a growing fraction,
                // so the darkening speeds up.
                burnProgress += 0.01f;
                bodyRenderer.color = Color.Lerp( bodyRenderer.color, burntColor, burnProgress );
                yield return null;
            }
        }

        public States UpdateTanning()
        {
            if ( tanDelay > 0 )
            {
                tanDelay -= Time.deltaTime;
            }
            else
            {
                // Progress keeps growing after Burning too, but that state does nothing with it.
                tintProgress += tanSpeed * Time.deltaTime;
                switch ( state ) // Easily readable control flow for gameplay code
                {
                    case States.Tanning:
                        // Color only changes while Tanning. The curve input runs from 0 to 1
                        // across this stage, and LerpUnclamped lets curve values above 1 go past
                        // the tanned color.
                        bodyRenderer.color = Color.LerpUnclamped( untannedTintColor, tannedTintColor, tanningCurve.Evaluate( tintProgress / tanToSparkleProgress ) );
                        if ( tintProgress > tanToSparkleProgress )
                            SetState( States.Sparkling );
                        break;
                    case States.Sparkling:
                        if ( tintProgress > sparkleToSmokeProgress )
                            SetState( States.Smoking );
                        CheckForPerfectlyTanned();
                        break;
                    case States.Smoking:
                        if ( tintProgress > smokeToBurnProgress )
                            SetState( States.Burning );
                        else CheckForPerfectlyTanned();
                        break;
                    case States.Burning:
                        break;
                    default:
                        throw new UnityException( "Unhandled state " + state );
                }
            }
            return state;
        }

        void CheckForPerfectlyTanned()
        {
            // Both sides must lie strictly between tanToSparkleProgress and smokeToBurnProgress.
            // With the defaults, front 0.9 and back 1.5 qualify, but back 0.75 does not. Success
            // also pauses progress for 2 seconds.
            if ( !isPerfectlyTanned && tintProgressFront > tanToSparkleProgress && tintProgressFront < smokeToBurnProgress && tintProgressBack > tanToSparkleProgress && tintProgressBack < smokeToBurnProgress )
            {
                isPerfectlyTanned = true;
                tanDelay = 2;
            }
        }

        public void OnTapped()
        {
            if ( state == States.Burning )
            {
                return;
            }

            anim.SetTrigger( "Flip" );
            isFaceDown = !isFaceDown;
            AudioController.Play( "Tanning_Turn" );

            if ( state == States.Smoking )
            {
                SetState( States.Sparkling );
                // Both sides are set just above the sparkle threshold (0.81 with the defaults), so
                // the next updates stay in Sparkling and do not jump straight back to Smoking.
                tintProgressFront = tintProgressBack = tanToSparkleProgress + 0.01f;
            }
            else if ( state == States.Sparkling )
            {
                // Flipping from Sparkling restarts Tanning. If the new side is already past
                // tanToSparkleProgress, it moves back to Sparkling after the delay.
                SetState( States.Tanning );
            }
        }



    }
}
