/*
 * Runs a balance game in which the character walks along a plane that keeps tilting to alternate
 * sides. The plane's tilt becomes a sideways force, added to the speed the player steers with the
 * device's x acceleration. The character fails on whichever side its local x reaches killZoneDist,
 * and that side is stored in diedOnLeft so the defeat animation and outro pieces appear there.
 * Lasting until time runs out counts as a win and places the victory character where the character
 * stood.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MiniGameExtremeWalking : MiniGame
    {
        [Header("Extreme Walking")]
        [SerializeField] private Animator characterAnim;
        [SerializeField] private float characterLerpSpeed;
        [SerializeField] private Utility.ScaledFloat playerMoveSpeed;

        [SerializeField] private GameObject planeObject;
        [SerializeField] private Utility.ScaledFloat planeForce;

        [SerializeField] private GameObject outroFailCharacterLeft;
        [SerializeField] private GameObject outroFailCharacterRight;

        [SerializeField] private GameObject outroParachuterLeft;
        [SerializeField] private GameObject outroParachuterRight;

        [SerializeField] private GameObject outroVictoryCharacter;

        [SerializeField] private Utility.ScaledFloat timeBetweenTilts;
        [SerializeField] private Utility.ScaledFloat minTiltAmount;
        [SerializeField] private Utility.ScaledFloat maxTiltAmount;

        private float desiredSpeed;
        private float currentSpeed;
        [SerializeField] private float planeLerpSpeed = 0.1f;

        /// <summary>
        /// Sideways speed from the plane tilt, recomputed each frame in UpdatePlane and added to
        /// the player's own speed in UpdateCharacter.
        /// </summary>
        private float currentPlaneForce;

        private bool diedOnLeft;

        /// <summary>
        /// Starts at zero, so the first retilt happens on an early gameplay frame.
        /// </summary>
        private float timeOfNextTilt;

        private Quaternion desiredPlaneRotation;

        [Header("Outro")]
        [SerializeField] private float killZoneDist = 3f;

        #region Overrides

        /// <summary>
        /// Difficulty scaling happens here, before any gameplay frame reads CurrentVal.
        /// </summary>
        protected override void InitGame()
        {
            base.InitGame();

            playerMoveSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);
            planeForce.UpdateScaling(GameStateManager.Instance.Difficulty);

            timeBetweenTilts.UpdateScaling(GameStateManager.Instance.Difficulty);
            minTiltAmount.UpdateScaling(GameStateManager.Instance.Difficulty);
            maxTiltAmount.UpdateScaling(GameStateManager.Instance.Difficulty);
        }

        protected override void StartGame()
        {
            base.StartGame();
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            // The plane updates first so the character moves with this frame's plane force.
            UpdatePlane();
            UpdateCharacter();
        }

        private void UpdateCharacter()
        {
            desiredSpeed = playerMoveSpeed.CurrentVal * Input.acceleration.x;
            // Eases toward the tilt-driven speed by characterLerpSpeed of the gap each frame.
            currentSpeed = Mathf.Lerp(currentSpeed, desiredSpeed, characterLerpSpeed);
            characterAnim.transform.localPosition += new Vector3(currentSpeed + currentPlaneForce, 0f, 0f) * Time.deltaTime;

            // The animator gets the combined speed scaled by 1.2, which is negative when moving
            // left.
            characterAnim.SetFloat("MoveSpeed", (currentSpeed + currentPlaneForce)*1.2f);
            CheckForDeath();
        }

        private void CheckForDeath()
        {
            // The side is set before GameFailed because SelectDefeatAnim and ShowOutroDefeat read
            // it.
            if (characterAnim.transform.localPosition.x <= -killZoneDist)
            {
                diedOnLeft = true;
                GameFailed();
                return;
            }
            else if (characterAnim.transform.localPosition.x >= killZoneDist)
            {
                diedOnLeft = false;
                GameFailed();
                return;
            }
        }

        private void UpdatePlane()
        {
            planeObject.transform.rotation = Quaternion.Lerp(planeObject.transform.rotation, desiredPlaneRotation, planeLerpSpeed);
            // Unity reports this angle in [0, 360), so values above 180 are tilts to the negative
            // side.
            float planeRotation = planeObject.transform.rotation.eulerAngles.z;

            if (planeRotation > 180)
            {
                // Force grows linearly with tilt and equals planeForce at maxTiltAmount; e.g. max
                // 20, planeForce 2 and z = 350 (a −10 tilt) give +1.
                currentPlaneForce = (360f - planeRotation) / maxTiltAmount.CurrentVal * planeForce.CurrentVal;
            }
            else
            {
                // Positive tilts push the other way; e.g. z = 10 with the same values gives −1.
                currentPlaneForce = -(planeRotation / maxTiltAmount.CurrentVal) * planeForce.CurrentVal;
            }

            if (Time.fixedTime > timeOfNextTilt)
            {
                RetiltPlane();
            }
        }

        private void RetiltPlane()
        {
            // Picks a new target on the opposite side of the current one, with a random size
            // between the min and max tilt, so the plane swings back and forth.
            if (desiredPlaneRotation.eulerAngles.z > 180)
            {
                desiredPlaneRotation = Quaternion.Euler(0f, 0f, Random.Range(minTiltAmount.CurrentVal, maxTiltAmount.CurrentVal));
            }
            else
            {
                desiredPlaneRotation = Quaternion.Euler(0f, 0f, -Random.Range(minTiltAmount.CurrentVal, maxTiltAmount.CurrentVal));
            }

            // Uses Time.fixedTime, the same clock UpdatePlane compares against.
            timeOfNextTilt = Time.fixedTime + timeBetweenTilts.CurrentVal;
        }

        /// <summary>
        /// Surviving until the timer ends is a win.
        /// </summary>
        protected override bool TimeUpWasGameWon()
        {
            return true;
        }

        public override int GetScore()
        {
            // Full default score on a win, nothing otherwise.
            return bIsVictory ? GetDefaultScore() : 0;
        }

        protected override void GameSucceeded()
        {
            base.GameSucceeded();
        }

        protected override void GameFailed()
        {
            base.GameFailed();
        }

        /// <summary>
        /// Returns 0 for a fall on the left and 1 for the right.
        /// </summary>
        protected override int SelectDefeatAnim()
        {
            if (diedOnLeft)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// Moves the fail character and parachuter for the side fallen on to the character's world
        /// pose before the base outro runs.
        /// </summary>
        protected override void ShowOutroDefeat()
        {
            if (diedOnLeft)
            {
                outroFailCharacterLeft.transform.position = characterAnim.transform.position;
                outroFailCharacterLeft.transform.rotation = characterAnim.transform.rotation;

                outroParachuterLeft.transform.position = characterAnim.transform.position;
                outroParachuterLeft.transform.rotation = characterAnim.transform.rotation;
            }
            else
            {
                outroFailCharacterRight.transform.position = characterAnim.transform.position;
                outroFailCharacterRight.transform.rotation = characterAnim.transform.rotation;

                outroParachuterRight.transform.position = characterAnim.transform.position;
                outroParachuterRight.transform.rotation = characterAnim.transform.rotation;
            }

            base.ShowOutroDefeat();
        }

        protected override void ShowOutroVictory()
        {

            // A win right of centre mirrors the first success animation by negating its current x
            // scale, so each call flips it again.
            if (characterAnim.transform.localPosition.x > 0f)
            {
                Vector3 scale = successAnims[0].transform.localScale;
                successAnims[0].transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
            }

            outroVictoryCharacter.transform.position = characterAnim.transform.position;
            outroVictoryCharacter.transform.rotation = characterAnim.transform.rotation;

            base.ShowOutroVictory();
        }

        #endregion
    }
}
