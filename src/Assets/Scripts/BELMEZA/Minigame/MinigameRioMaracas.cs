/*
 * Runs a shaking game in which frame-to-frame changes in device acceleration build a shake value
 * that fills a progress bar. Shake gains the squared size of each change times shakePower, loses
 * shakeFriction, and is capped between −shakeFrictionCap and shakeSensitivityCap. It is then added
 * to progress, which must pass 1 to win; time running out loses. The same shake value drives the
 * maracas' animation speed, and debug mode shows the tuning values, blocks the win, extends play
 * time to 3000 and lets taps rescale power and friction.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BELMEZA.Minigame      
{
    public class MinigameRioMaracas : MiniGame
    {
        [Header("Maracas")]
        [SerializeField]
        Slider progressBar;

        [Header("Maracas - Animation")]        
        [SerializeField]        
        Animator maracasAnim;
        
        [Header("Maracas - Debug")]
        [SerializeField]
        bool debugMode = false;

        float currentShake;
        float progress;

        Vector3 lastAccel;
        float animSpeed;

        [SerializeField]
        float animSpeedMin = 0.1f;
        [SerializeField]
        float animSpeedMax = 1.5f;

        [Header("Maracas Variables - Tuning")]        
        [SerializeField]
        BELMEZA.Utility.ScaledFloat gameTime = new Utility.ScaledFloat(7f, 4f, 2f);

        [SerializeField]
        Utility.ScaledFloat shakePower = new Utility.ScaledFloat(2f, 4f);

        [SerializeField]
        Utility.ScaledFloat shakeFriction = new Utility.ScaledFloat(1f, 2f);        

        [SerializeField]
        float shakeSensitivityCap = 0.01f;
        [SerializeField]
        float shakeFrictionCap = 0.001f;

        void OnGUI()
        {
			if (debugMode)
			{
				GUI.Label(new Rect(50, 50, 500, 300),
					"shakePower = " + shakePower.CurrentVal +
					"\nshakeFriction = " + shakeFriction.CurrentVal +
                    "\ncurrentShake = " + currentShake +
                    "\nanimSpeed = " + animSpeed);
			}
        }

        protected override void InitGame()
        {
            base.InitGame();

            currentShake = 0;
            progress = progressBar.value = 0;

            // Seeds the previous reading so the first frame's difference is not measured from
            // zero.
            lastAccel = Input.acceleration;

            maracasAnim.speed = animSpeedMin;

            shakePower.UpdateScaling(GameStateManager.Instance.Difficulty);
            shakeFriction.UpdateScaling(GameStateManager.Instance.Difficulty);
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            Vector3 accel = Input.acceleration;
            Vector3 accelDiff = accel - lastAccel;
            lastAccel = accel;

            // Squaring makes stronger jerks count much more: a change of 0.2 adds four times what
            // a change of 0.1 does.
            currentShake += accelDiff.sqrMagnitude * shakePower.CurrentVal * Time.deltaTime;

            currentShake -= shakeFriction.CurrentVal * Time.deltaTime;

            // The upper cap limits progress gain to 0.01 per frame by default, so filling the bar
            // from empty takes about 100 frames of hard shaking.
            if (currentShake > shakeSensitivityCap)
            {
                currentShake = shakeSensitivityCap;
            }
            else if (currentShake < -shakeFrictionCap)
            {
                // The small negative floor lets idle progress drain by at most shakeFrictionCap
                // per frame.
                currentShake = -shakeFrictionCap;
            }

            if (currentShake > 0f)
            {
                HideTitle(false);
            }

            UpdateAnimSpeed();

            progress += currentShake;

            

            if (progress > 1f)
            {
                progress = 1f;
                if (!debugMode) GameSucceeded();
            }
            else if (progress < 0f)
            {
                // Resetting both keeps progress from going negative and restarts shake from zero.
                progress = currentShake = 0f;
            }

            progressBar.value = progress;

            if (debugMode) DebugUpdate();
        }

        void UpdateAnimSpeed()
        {
            // Maps shake linearly onto speed, with a full cap giving animSpeedMax; e.g. 0.005 of
            // 0.01 gives 0.75. Zero or negative shake is lifted to animSpeedMin.
            animSpeed = (currentShake / shakeSensitivityCap) * animSpeedMax;

            if (animSpeed < animSpeedMin)
            {
                animSpeed = animSpeedMin;
            }

            maracasAnim.speed = animSpeed;
        }

        /// <summary>
        /// A loss when time runs out; only filling the bar wins.
        /// </summary>
        protected override bool TimeUpWasGameWon()
        {
            return false;
        }

        public override float GetGameTime()
        {
            return debugMode? 3000:gameTime.CurrentVal;
        }


        void DebugUpdate()
        {
            // Quadrant taps tune values live: the right half multiplies by 1.2 and the left by
            // 0.9, the top half targets shakePower and the bottom shakeFriction. Taps over UI are
            // ignored.
            if ((Input.GetMouseButtonDown(0)) && !ExtensionMethods.IsOverUI())
            {
                if ((Input.mousePosition.x > (Screen.width / 2.0f)))
                {
                    if (Input.mousePosition.y > (Screen.height / 2.0f))
                    {
                        shakePower.fromVal *= 1.2f;
                        shakePower.toVal *= 1.2f;
                    }
                    else
                    {
                        shakeFriction.fromVal *= 1.2f;
                        shakeFriction.toVal *= 1.2f;
                    }
                }
                else
                {
                    if (Input.mousePosition.y > (Screen.height / 2.0f))
                    {
                        shakePower.fromVal *= 0.9f;
                        shakePower.toVal *= 0.9f;
                    }
                    else
                    {
                        shakeFriction.fromVal *= 0.9f;
                        shakeFriction.toVal *= 0.9f;
                    }
                }
                // Rescaling after the change makes CurrentVal reflect the new range.
                shakePower.UpdateScaling(GameStateManager.Instance.Difficulty);
                shakeFriction.UpdateScaling(GameStateManager.Instance.Difficulty);
            }

           
        }
    }
}
