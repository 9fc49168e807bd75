/*
 * Runs a tilt-steered chase in which the player body must reach a drifting bag before time runs
 * out. Each gameplay frame moves the player from device acceleration and eases the bag toward a
 * wandering target. It then lets any obstacle in range knock the player away from the bag, and
 * declares success once the two are within captureBagDistance. The bag's first target is picked in
 * InitGame and the speed values are scaled to difficulty in StartGame, so both must run before
 * UpdateGamePlay.
 */
using System;
using UnityEngine;


namespace BELMEZA.Minigame
{
    public class MiniGameExtremeParachute : MiniGame
    {

        [Header("Player Values")]
        [SerializeField] private Utility.ScaledFloat playerMoveForce;
        [SerializeField] private Utility.ScaledFloat playerMaxVelocity;
        [SerializeField] private Utility.ScaledFloat acceleration;
        [SerializeField] private Transform playerBody;
        [Header("Bag Values")]
        [Range(0, 1)]
        [SerializeField] float bagAvoidPlayerRatio;
        [SerializeField] Utility.ScaledFloat bagMoveVelocity;
        /// <summary>
        /// Radius of the random offset around the pushed-away point. Together with
        /// bagAvoidPlayerRatio (at most one unit), it bounds how far each new target lies from the
        /// bag before the screen clamp.
        /// </summary>
        [SerializeField] float bagTargetingRadius;
        [SerializeField] Transform bagBody;
        [Header("Other")]
        [SerializeField] ParachuteObstacle[] obstacles;

        /// <summary>
        /// Player velocity persists across frames: input adds to it, screen edges zero the blocked
        /// component, and a bump replaces it outright.
        /// </summary>
        private Vector3 playerVel = Vector3.zero;

        // Bag Values
        Vector3 bagTarget;
        Vector3 bagVel = Vector3.zero;
        [SerializeField] private float captureBagDistance = 0.5f;

        protected override void InitGame()
        {
            base.InitGame();

            SetNewBagTarget();
        }

        protected override void StartGame()
        {
            base.StartGame();

            //scale to difficulty
            acceleration.UpdateScaling(GameStateManager.Instance.Difficulty);
            playerMoveForce.UpdateScaling(GameStateManager.Instance.Difficulty);
            playerMaxVelocity.UpdateScaling(GameStateManager.Instance.Difficulty);

            bagMoveVelocity.UpdateScaling(GameStateManager.Instance.Difficulty);
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            UpdatePlayer();
            UpdateBag();

            // Bumping runs after both bodies have moved this frame; the velocity it sets takes
            // effect on the next UpdatePlayer.
            BumpCheck();

            if (Vector3.Distance(playerBody.transform.position, bagBody.position) <= captureBagDistance)
            {
                GameSucceeded();
                return;
            }
        }

        /// <summary>
        /// Time running out counts as a loss; only reaching the bag wins.
        /// </summary>
        protected override bool TimeUpWasGameWon()
        {
            return false;
        }

        void UpdatePlayer()
        {
            if (!playerBody)
            {
                return;
            }

            Vector3 inputAcceleration = Input.acceleration; // You accelerate in the direction of the input
            inputAcceleration.z = 0; // We don't care about Z axis, would want 2 deviceInputs for that

            // The change per frame is acceleration × moveForce × device tilt × deltaTime; e.g. 2 ×
            // 3 with a 0.5 tilt over 0.02 s adds 0.06 units/s.
            this.playerVel += this.acceleration.CurrentVal * inputAcceleration * this.playerMoveForce.CurrentVal * Time.deltaTime; // This version accelerates based on how much you move which feels nicer imo

            playerBody.position = playerBody.position + this.playerVel * Time.deltaTime;

            // The unclamped position is kept so the clamp's correction can be measured per axis.
            Vector3 oldPos = this.playerBody.position;
            playerBody.position = ExtensionMethods.ClampVectorToScreen2D(playerBody.position, Vector2.zero, Camera.main);

            // A correction over 0.01 on an axis means the player hit that screen edge, so that
            // velocity component is dropped to stop it pressing into the edge. The y test rebuilds
            // from the possibly already zeroed x.
            if (Mathf.Abs(playerBody.position.x - oldPos.x) > 0.01f)
            {
                playerVel = new Vector3(0, playerVel.y, 0);
            }
            if (Mathf.Abs(playerBody.position.y - oldPos.y) > 0.01f)
            {
                playerVel = new Vector3(playerVel.x, 0, 0);
            }
        }

        void BumpCheck()
        {
            // Every obstacle within its PushRadius bumps the player. Since each bump replaces the
            // velocity, the last overlapping obstacle in array order decides the result.
            for (int i = 0; i < obstacles.Length; i++)
            {
                if (Vector3.Distance(obstacles[i].transform.position, playerBody.transform.position) < obstacles[i].PushRadius)
                {
                    this.BumpCharacter(obstacles[i].PushPower.CurrentVal);
                }
            }
        }

        void BumpCharacter(float power)
        {
            // Adding π turns the bag-from-player angle around, so the push points from the bag
            // toward the player; e.g. a bag straight to the right gives angle π and a velocity of
            // (−power, 0).
            float angle = Mathf.Atan2(bagBody.position.y - playerBody.position.y, bagBody.transform.position.x - playerBody.position.x) + Mathf.PI;
            this.playerVel = new Vector3(Mathf.Cos(angle) * power, Mathf.Sin(angle) * power);
        }


        void UpdateBag()
        {
            //Get targeting direction and decrease velocity over time
            Vector3 targetingDirection = (bagTarget - bagBody.position).normalized;
            // Moves bagVel 1% of the way toward full speed at the target each frame, so the bag
            // turns and speeds up gradually.
            bagVel = Vector3.Lerp(bagVel, targetingDirection * bagMoveVelocity.CurrentVal, 0.01f);

            // Within 0.5 units of the target a new one is chosen, before this frame's movement is
            // applied.
            if (Vector3.Distance(bagBody.position, bagTarget) < 0.5f)
            {
                SetNewBagTarget();
            }

            //movement
            bagBody.position += bagVel * Time.deltaTime;
            return;
        }

        void SetNewBagTarget()
        {
            //get current direction away from player
            Vector3 currBagDirFromPlayer = (bagBody.position - playerBody.position).normalized;

            Vector2 circle = UnityEngine.Random.insideUnitCircle * bagTargetingRadius;
            Vector3 desiredPos = bagBody.position + currBagDirFromPlayer * bagAvoidPlayerRatio;

            // Example: bag at (2,0), player at the origin and ratio 0.5 give (2.5,0). A random
            // offset of up to bagTargetingRadius is then added, and the target is kept on screen
            // through Camera.main.
            bagTarget = desiredPos + new Vector3(circle.x, circle.y);
            bagTarget = ExtensionMethods.ClampVectorToScreen2D(bagTarget, new Vector2(1.0f, 1.0f), Camera.main);
        }




    }
}
