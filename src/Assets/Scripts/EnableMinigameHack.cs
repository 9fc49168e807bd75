/*
 * Each frame, calls the minigame manager's Show unless the fast-play choice, Faster or DOTD panel,
 * the game interstitial or an existing safety pledge popup is active, so Show is called on every
 * frame in which none of them is up.
 */
using UnityEngine;

public class EnableMinigameHack : MonoBehaviour
{
    private void Update()
    {
        if (PanelManager.Instance.panels[(int)PanelID.FastPlayChoice].gameObject.activeSelf) {
            return;
        }
        if (PanelManager.Instance.panels[(int)PanelID.Faster].gameObject.activeSelf) {
            return;
        }
        if (PanelManager.Instance.panels[(int)PanelID.DOTDPopup].gameObject.activeSelf) {
            return;
        }
        if (GameAccessors.Instance.GameInterstitial.gameObject.activeSelf) {
            return;
        }
        if (SafetyPledgePopup.instance &&
            SafetyPledgePopup.instance.gameObject &&
            SafetyPledgePopup.instance.gameObject.activeSelf) {
            return;
        }

        BELMEZA.Minigame.MinigameManager.Instance.Show();
    }
}
