/*
 * Forwards animation events from a child animator to its salmon, and plays a tap sound once the
 * tap animation has finished.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class SalmonAnimRelay : MonoBehaviour
    {
        [SerializeField]
        private Salmon parentSalmon = null;

        public void TapAnimComplete()
        {
            parentSalmon.TapAnimComplete();
            AudioController.Play("Salmon_Tap");
        }

        public void RippleAnimComplete()
        {
            parentSalmon.RippleAnimComplete();
        }
    }
}
