/*
 * Passes drag callbacks to the serialized parent bug, so the draggable can sit on another object
 * than the bug logic. It reports no slip and no automatic movement.
 */
using UnityEngine;

namespace BELMEZA.Minigame {
    public class WinterYetiBugDraggable : MonoBehaviour, IDWDraggable {
        [SerializeField] private WinterYetiBug parentBug;

        public void OnDragBegin(Vector3 _pos, TouchCamera _camera) {
            parentBug.OnDragBegin(_pos, _camera);
        }

        public void OnDragUpdate(Vector3 _pos) {
            parentBug.OnDragUpdate(_pos);
        }

        public void OnDragEnd(Vector3 _pos) {
            parentBug.OnDragEnd(_pos);
        }

        public bool IsSlippy() {
            return false;
        }

        public bool AutoMove() {
            return false;
        } 
    }
}
