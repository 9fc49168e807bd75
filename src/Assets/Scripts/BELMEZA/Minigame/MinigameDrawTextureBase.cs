/*
 * Abstract base for painting minigames. While the button is held outside UI, it sends pointer
 * positions to every DrawTexture. When the pointer moved far since the last frame, it fills the
 * gap with up to maxIterations interpolated points and keeps a looping paint sound going.
 * Subclasses supply CheckComplete, which is tested every frame to decide success. Update stops the
 * sound whenever the state is not InPlay.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public abstract class MinigameDrawTextureBase : MiniGame
    {
        [Header("Common DrawTexture Minigame Variables")]
		[SerializeField] private TouchCamera touchCamera;
        [SerializeField] protected DrawTexture[] drawTextures;

        private Vector3 lastMousePos;
        /// <summary>
        /// Caps how many interpolated points are drawn per frame after a fast move.
        /// </summary>
        [SerializeField] int maxIterations = 3;
        /// <summary>
        /// This is measured in screen pixels, squared, because it is compared with squared mouse
        /// movement. The default is 20 pixels.
        /// </summary>
        [SerializeField] float sqrDistBetweenIteration = 20 * 20;
        private bool wasMouseDownLastFrame;

        [Header("Audio")]
        [SerializeField]
        private string audioPainting = "DragonManicure_SFX_Gameplay_Revised_LOOP_Opt5_SloppyWet2";

        protected override void Awake()
        {
            base.Awake();

            this.wasMouseDownLastFrame = false;
        }

        protected override void Update()
        {
            base.Update();

            // Stops the looping paint sound once the state leaves InPlay, so it does not keep
            // playing into the outro.
            if (this.state != MinigameStates.InPlay &&
                AudioController.IsPlaying(audioPainting))
            {
                AudioController.Stop(audioPainting);
            }
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            if (Input.GetMouseButton(0) && !ExtensionMethods.IsOverUI())
            {
                Vector3 mousePos = Input.mousePosition;

                float sqrDistTraveled = Vector3.SqrMagnitude(mousePos - this.lastMousePos);
                // Moving 50 pixels gives 2500 / 400 = 6.25, which floors to 6 and is capped at 3,
                // so points are drawn at t = 1/3, 2/3 and 1. Moving 30 pixels gives 2.25, which
                // floors to 2, so points are drawn at t = 0.5 and 1. numIterations is a float, so
                // the division below is not integer division.
                float numIterations = Mathf.FloorToInt(sqrDistTraveled / this.sqrDistBetweenIteration);
                if (numIterations > maxIterations)
                    numIterations = maxIterations;

                foreach (DrawTexture drawTex in this.drawTextures)
                {
                    // On the first frame of a press, or after a short move, only the current
                    // position is drawn. This keeps a new stroke from being joined to where the
                    // last one ended.
                    if (wasMouseDownLastFrame && sqrDistTraveled > this.sqrDistBetweenIteration)
                    {
                        for (int idx = 0; idx < numIterations; idx++)
                        {
                            Vector3 intermediatePos = Vector3.Lerp(lastMousePos, mousePos, (idx + 1) / numIterations);
                            drawTex.TryDrawHere(intermediatePos);

                            if (!AudioController.IsPlaying(this.audioPainting))
                            {
                                AudioController.Play(this.audioPainting);
                            }
                        }
                    }
                    else
                    {
                        drawTex.TryDrawHere(mousePos);

                        if (!AudioController.IsPlaying(this.audioPainting))
                        {
                            AudioController.Play(this.audioPainting);
                        }
                    }
                }

                this.wasMouseDownLastFrame = true;
                // The position is stored after every texture has been drawn, so all of them
                // interpolate from the same previous point.
                this.lastMousePos = Input.mousePosition;
            }
            else
            {
                this.wasMouseDownLastFrame = false;

                AudioController.Stop(this.audioPainting);
            }

            // This runs every frame, pressed or not, so completion is noticed even without new
            // input.
            if (this.CheckComplete() == true)
            {
                this.GameSucceeded();

                AudioController.Stop(this.audioPainting);
            }
        }

        protected abstract bool CheckComplete();
    }

}
