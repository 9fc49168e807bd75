/*
 * Forwards animation event calls to the serialized skating minigame, so events on this object's
 * animations reach its jump and altitude handlers.
 */
using UnityEngine;

namespace BELMEZA.Minigame {
    public class WinterSkatingAnimRelay : MonoBehaviour {
        [SerializeField] private MinigameWinterSkating parentMinigame;

        public void OnCharacterJumpLanded() {
            parentMinigame.OnCharacterJumpLanded();
        }
        public void OnCharacterAltitudeHigh() {
            parentMinigame.OnCharacterAltitudeHigh();
        }
        public void OnCharacterAltitudeLow() {
            parentMinigame.OnCharacterAltitudeLow();
        }
    }
}
