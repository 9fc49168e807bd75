using UnityEngine;

namespace BELMEZA.Minigame
{
    /// <summary>
    /// One life (vehicle) on the interstitial screen; its animator plays Idle, Kill (losing it now) or Killed (already lost).
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class InterstitialLifeUI : MonoBehaviour
    {
        public InterstitialLifeDef def { get; private set; }

        private Animator animator;

        public void Init(InterstitialLifeDef def)
        {
            this.def = def;
            animator = GetComponent<Animator>();
            animator.Play("Idle");
        }

        public void PlayKilled()
        {
            animator.Play("Killed");
        }

        public void Kill()
        {
            animator.Play("Kill");
        }
    }
}
