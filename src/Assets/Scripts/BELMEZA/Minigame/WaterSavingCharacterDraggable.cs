/*
 * Relays drag callbacks to the WaterSavingCharacter found on this object or a parent. It reports
 * no slip and no automatic movement.
 */
using UnityEngine;

namespace BELMEZA.Minigame {
    public class WaterSavingCharacterDraggable : MonoBehaviour, IDWDraggable {

        private WaterSavingCharacter parentCharacter;

        private void Awake() {
            parentCharacter = transform.GetComponentInParent<WaterSavingCharacter>();
            // A missing character throws during Awake rather than on the first drag.
            if(parentCharacter == null) {
                throw new UnityException("Could not find WaterSavingCharacter component attached to '" + transform.parent.name + "'");
            }
        }

        public void OnDragBegin(UnityEngine.Vector3 _pos, TouchCamera _camera) {
            parentCharacter.OnDragBegin(_pos, _camera);
        }

        public void OnDragUpdate(UnityEngine.Vector3 _pos) {
            parentCharacter.OnDragUpdate(_pos);
        }

        public void OnDragEnd(UnityEngine.Vector3 _pos) {
            parentCharacter.OnDragEnd(_pos);
        }

        public bool IsSlippy() {
            return false;
        }

        public bool AutoMove() {
            return false;
        }
    }
}
