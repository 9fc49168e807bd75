/*
 * Swims a character sideways at a fixed velocity and lets the player drag it horizontally through
 * a separate draggable relay. The parent minigame fails if the character leaves the allowed local
 * x range. Movement runs only through the update returned by GetMinigameUpdate.
 */
using UnityEngine;
// Helper character for WaterSaving, has swim velocity and can be dragged by the player

namespace BELMEZA.Minigame {
    public class WaterSavingCharacter : MinigameEventListener {

        private Vector3 swimVelocity;
        private float minPosX, maxPosX;
        private Vector3 dragPos;
        private MinigameWaterSaving parentMinigame;
        private TouchCamera touchCamera;

        public void Init(MinigameWaterSaving _parentMinigame, float _swimVelocity, Vector3 _startPos, float _minPosX, float _maxPosX) {
            parentMinigame = _parentMinigame;
            swimVelocity = new Vector3(_swimVelocity, 0f, 0f);
            transform.localPosition = _startPos;
            minPosX = _minPosX;
            maxPosX = _maxPosX;
            // A dragPos.x of 0 means not dragged, and OnMinigameUpdate swims only then; a drag
            // held at exactly x 0 also counts as not dragged.
            dragPos = new Vector3(0f, transform.position.y, transform.position.z);
        }

        #region Draggable

        public void OnDragBegin(Vector3 _pos, TouchCamera _camera) {
            if(touchCamera == null) {
                touchCamera = _camera;
            }
            AudioController.Play("LifeSaving_WaterSwish");
        }
        public void OnDragUpdate(Vector3 _pos) {
            // A drag moves only x; y and z stay where they are.
            dragPos = new Vector3(_pos.x, transform.position.y, transform.position.z);
            transform.position = dragPos;
        }
        public void OnDragEnd(Vector3 _pos) {
            // Setting x back to 0 lets swimming resume.
            dragPos.x = 0f;

            // auto reverse if we got pulled off one side of the screen
            if((transform.position.x > 0f && swimVelocity.x < 0f) || (transform.position.x < 0f && swimVelocity.x > 0f)) {
                // This fires when the sign of x opposes the velocity. For example, a release at x
                // 1.5 while swimming at -2 makes the velocity 2.
                swimVelocity.x = -swimVelocity.x;
            }
        }

        #endregion Draggable

        void OnMinigameUpdate() {
            if(dragPos.x == 0f) {
                transform.position += swimVelocity * Time.deltaTime;
            }

            // end game if reached bounds
            if(transform.localPosition.x < minPosX || transform.localPosition.x > maxPosX) {
                // The bound check runs on every update, including during a drag.
                parentMinigame.GameFailed(this);
            }
        }

        public override System.Action GetMinigameUpdate() {
            return OnMinigameUpdate;
        }
    }
}
