/*
 * Runs a trace-along-a-path minigame. Awake hides all three difficulty roots. InitGame scales the
 * difficulty, shows the matching root, and freezes its animator. Each frame, UpdateGamePlay scrubs
 * the "Footprints" animation to the spline's completion. It fails if a held pointer leaves the
 * path collider and succeeds once the DrawPath reports it is complete.
 */
using UnityEngine;
using BELMEZA.Utility;


namespace BELMEZA.Minigame
{
    public class MinigameDrawPathBase : MiniGame
    {
        [Header("Draw Path Minigame")]
        [SerializeField] private TouchCamera touchCamera;
		[SerializeField] private DrawPathDifficultyData drawPathEasy;
        [SerializeField] private DrawPathDifficultyData drawPathMedium;
        [SerializeField] private DrawPathDifficultyData drawPathHard;

        ScaledFloat pathDifficulty;
        DrawPathDifficultyData selectedPathData;

        protected override void Awake()
        {
            base.Awake();

            // UpdateScaling in InitGame turns the game difficulty into a value from this
            // ScaledFloat. The switch below truncates that value to an int.
            this.pathDifficulty = new ScaledFloat(0.0f, 4.0f);
            // All roots start hidden, so only the one selected in InitGame is ever shown.
            this.drawPathEasy.DifficultyRoot.SetActive(false);
            this.drawPathMedium.DifficultyRoot.SetActive(false);
            this.drawPathHard.DifficultyRoot.SetActive(false);
        }

        protected override void InitGame()
        {
            base.InitGame();

            this.pathDifficulty.UpdateScaling(GameStateManager.Instance.Difficulty);
            // After truncation, 0 and 1 pick easy, 2 picks medium, and anything else (3 or more,
            // or negative) falls to hard.
            switch ((int) this.pathDifficulty.CurrentVal)
            {
                case 0:
                case 1:
                    this.selectedPathData = this.drawPathEasy;
                    break;
                case 2:
                    this.selectedPathData = this.drawPathMedium;
                    break;
                default:
                    this.selectedPathData = this.drawPathHard;
                    break;                    
            }
            this.selectedPathData.DifficultyRoot.SetActive(true);
            // Speed 0 stops the animator from advancing on its own, so the Play call in
            // UpdateGamePlay alone decides the frame.
            this.selectedPathData.PathAnimator.speed = 0.0f;
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            // SplineCompletion is passed as the normalized time, so the footprints advance with
            // the player's drawing.
            this.selectedPathData.PathAnimator.Play("Footprints", 0, this.selectedPathData.DrawPath.SplineCompletion);

            // The failure test runs before the completion test. If the pointer is off the collider
            // in the frame the path completes, the game fails.
            if (Input.GetMouseButton(0) && !ExtensionMethods.IsOverUI() && !this.selectedPathData.PathCollider.OverlapPoint(this.touchCamera.Get3DPos(Input.mousePosition)))
            {
                this.GameFailed();
            }
            else if (this.selectedPathData.DrawPath.IsComplete())
            {
                this.GameSucceeded();
            }
        }
    }
}
