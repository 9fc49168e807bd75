/*
 * Tapping holds an enemy off. The enemy's target x drifts right at enemyMoveSpeed per second, and
 * each tap outside the UI pulls it back by tapPower. The enemy eases toward that target. Crossing
 * x = 0 fails the game, while lasting until time runs out wins and scores.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MinigameTapToEscapeBase : MiniGame
    {
        [Header("Minigame Tap To Escape")]

        [SerializeField]
        protected GameObject enemy;

        [SerializeField]
        protected GameObject player;

        [SerializeField]
        protected Utility.ScaledFloat enemyMoveSpeed;

        [SerializeField]
        protected Utility.ScaledFloat tapPower;

        [SerializeField]
        protected float enemyLerpSpeed;
        protected float enemyDesiredPos;

        protected override void InitGame()
        {
            base.InitGame();
             
            tapPower.UpdateScaling(GameStateManager.Instance.Difficulty);
            enemyMoveSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);
        }

        protected override void StartGame()
        {
            base.StartGame();
            
            // Starting from the enemy's current x keeps the enemy from jumping in the first
            // frames.
            enemyDesiredPos = enemy.transform.position.x;
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();
            enemyDesiredPos += enemyMoveSpeed.CurrentVal * Time.deltaTime;

            if (Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI())
            {
                enemyDesiredPos -= tapPower.CurrentVal;
            }

            // enemyLerpSpeed is a fraction per frame, not per second: at 0.1, an x of -3 moving
            // toward a target of -2 becomes -2.9.
            enemy.transform.position = new Vector3(Mathf.Lerp(enemy.transform.position.x, enemyDesiredPos, enemyLerpSpeed), enemy.transform.position.y, enemy.transform.position.z);

            if (enemy.transform.position.x > 0f)
            {
                GameFailed();
            }
        }

        protected override bool TimeUpWasGameWon()
        {
            return true;
        }

        public override int GetScore()
        {
            return (bIsVictory) ? GetDefaultScore() : 0;
        }
    }
}
