/*
 * Sweeping minigame. Holding the mouse outside the UI counts the pointer's travel in inches toward
 * a difficulty-scaled requiredSweep, and the game succeeds once that is passed. Holding also
 * raises the target speed. The eased speed follows the target every frame and sets the background
 * animator's playback rate. Running out of time is a loss.
 */
using UnityEngine;
using UnityEngine.UI;
using BELMEZA.Utility;

namespace BELMEZA.Minigame
{
	public class MinigameWinterCurling : MiniGame
	{
        [SerializeField]
        private Animator characterAnim;

        [SerializeField]
        private ScaledFloat requiredSweep;

		[SerializeField]
		private Slider slider;

        [SerializeField]
        private float movingSpeed = 6f;
        [SerializeField]
        private float notMovingSpeed = 3f;
        [SerializeField]
        private float speedLerp = 0.1f;
        [SerializeField]
        private float sliderOutSpeed;
		[Header("Speed")]
        [SerializeField]
        private Animator background;
        private float targetSpeed, speed;
		
		private bool mouseDown;
		private float currentSweep;
		private Vector2 mousePosLastFrame = Vector2.zero;
        private float dpi;

		protected override void InitGame()
		{
			base.InitGame();
            speed = 0f;
            targetSpeed = 0f;

            requiredSweep.UpdateScaling(GameStateManager.Instance.Difficulty);
            // Screen.dpi is 0 when the value is unknown, so the code falls back to 160 to keep the
            // division finite.
            dpi = Screen.dpi > 0f ? Screen.dpi : 160f;
        }

        protected override void Update()
        {
            base.Update();
            speed = Mathf.Lerp(speed, targetSpeed, speedLerp);
            // At full sweeping speed the background plays at rate 1; at notMovingSpeed 3 of 6 it
            // plays at half rate.
            background.speed = speed / movingSpeed;
        }

        public override void UpdateGamePlay()
		{
            base.UpdateGamePlay();

            if (Input.GetMouseButton(0) && !ExtensionMethods.IsOverUI())
			{
                characterAnim.SetBool("Sweeping", true);
                // Resetting on the press keeps the jump from the last release point out of the
                // sweep.
                if (!mouseDown) mousePosLastFrame = Input.mousePosition;
                mouseDown = true;
                targetSpeed = movingSpeed;
            }
			else
			{
                characterAnim.SetBool("Sweeping", false);
                mouseDown = false;
                targetSpeed = notMovingSpeed;
            }
			
			if (mouseDown)
			{
                // Pixels divided by dpi gives inches: 80 pixels at 160 dpi adds 0.5.
                currentSweep += (Vector2.Distance(Input.mousePosition, mousePosLastFrame)) / dpi;
            }
			
			slider.value = currentSweep / requiredSweep.CurrentVal;
            mousePosLastFrame = Input.mousePosition;

			if (currentSweep > requiredSweep.CurrentVal)
			{
				GameSucceeded();
			}			
		}
		
        public override void OutroUpdate()
        {
            base.OutroUpdate();

            slider.transform.position += Vector3.down * sliderOutSpeed * Time.deltaTime;
        }

		public void StartedMoving()
		{
            targetSpeed = notMovingSpeed;
        }

		public void StoppedMoving()
		{
			targetSpeed = 0f;
		}
		
		protected override bool TimeUpWasGameWon()
		{
			return false;
		}
	}
}
