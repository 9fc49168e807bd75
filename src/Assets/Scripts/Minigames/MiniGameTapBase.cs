/*
 * Tap-to-fill minigame. Each tap outside the UI adds barGainPerTap to progress, and the game
 * succeeds once progress passes 1. On frames without a tap, friction drains progress per second,
 * clamped to 0–1. Friction is scaled by difficulty at game start. Progress drives the slider and
 * the animator's Progress float, and crossing the thresholds plays three audio cues. Running out
 * of time counts as a loss.
 */
using UnityEngine;
using UnityEngine.UI;
using BELMEZA.Utility;

namespace BELMEZA.Minigame
{
    public class MiniGameTapBase : MiniGame
	{
        protected enum AnimStates {
            Idle = 0,
            State1 = 1,
            State2 = 2,
            State3 = 3
        }

        [Header("Gameplay")]
		[SerializeField]
		private float barGainPerTap = 0.05f;

        [Header("Hierarchy")]
		[SerializeField]
        protected Animator charAnim;
        [SerializeField]
        private ScaledFloat friction;
		[SerializeField]
		private Slider tapProgressBar;

        public float progressAudioFloat1 = 0.33f;
        public float progressAudioFloat2 = 0.7f;
        [SerializeField]
        public string progressAudio1;
        public string progressAudio2, progressAudio3;

        protected float progress;
        protected AnimStates animState;
        private float previousProgress;

        protected override void InitGame ()
		{
            base.InitGame();
			progress = tapProgressBar.value = 0f;
            if(charAnim != null)
			    charAnim.SetFloat("Progress", progress);
		}
		
		protected override void StartGame()
		{
            base.StartGame();
            friction.UpdateScaling(GameStateManager.Instance.Difficulty);
        }
		
		public override void UpdateGamePlay ()
		{
            base.UpdateGamePlay();

            if (Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI())
			{
                progress += barGainPerTap;
                // Tap frames skip the clamp, so 0.98 plus 0.05 gives 1.03 and wins, while exactly
                // 1 does not.
                if (progress > 1f)
				{
					GameSucceeded();
				}
			}
			else
			{
				progress = Mathf.Clamp(progress - friction.CurrentVal * Time.deltaTime, 0f, 1f);
			}
            tapProgressBar.value = progress;

            if (charAnim != null)
                charAnim.SetFloat("Progress", progress);

            // The first cue plays only on falling back below the lower threshold, not while
            // progress starts there.
            if (progress <= progressAudioFloat1 && previousProgress > progressAudioFloat1)
            {
                AudioController.Play(progressAudio1);
            }
            // Plays the middle cue on entering the band between the two thresholds from either
            // side: previous 0.30 and now 0.35 plays it.
            if (progress >= progressAudioFloat1 && progress <= progressAudioFloat2)
            {
                if (previousProgress < progressAudioFloat1 || previousProgress > progressAudioFloat2)
                {
                    AudioController.Play(progressAudio2);
                }
            }
            if (progress >= progressAudioFloat2 && previousProgress < progressAudioFloat2)
            {
                AudioController.Play(progressAudio3);
            }

            previousProgress = progress;
        }
		
		protected override bool TimeUpWasGameWon ()
		{
			return false;
		}
	}
}
