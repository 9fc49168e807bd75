/*
 * Extends the tap-to-escape minigame with piranhas that drift right during the pre-game delay and
 * left during every outro. AnimLoopFinished ends the outro once the camera check no longer
 * contains the enemy. It then shows the first success animation and hides the minigame root.
 */
using UnityEngine;

namespace BELMEZA.Minigame {
    public class MinigameWaterPiranha : MinigameTapToEscapeBase {
        [SerializeField] private GameObject minigameRoot;
        [SerializeField] private float piranhasIntroSpeed;
        [SerializeField] private float piranhasOutroSpeed;

        protected override void Update() {
            base.Update();

            if(state == MinigameStates.PreGameDelay) {
                enemy.transform.position += Vector3.right * piranhasIntroSpeed * Time.deltaTime;
            }
        }

        /// <summary>
        /// Left empty so the base victory outro does not run.
        /// </summary>
        protected override void ShowOutroVictory() {
        }

        public override void OutroUpdate() {
            base.OutroUpdate();

            enemy.transform.position += Vector3.left * piranhasOutroSpeed * Time.deltaTime;
        }

        public void AnimLoopFinished() {
            if(state == MinigameStates.ShowingOutro && !Camera.main.CameraContainsPointOrthographic(Vector2.one * -2, enemy.transform.position)) {
                successAnims[0].SetActive(true);
                minigameRoot.SetActive(false);
                BindUpNotifies();
            }
        }
    }
}
