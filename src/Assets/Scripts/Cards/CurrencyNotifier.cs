/*
 * Passes UI events to the map's currency bar: it records which panel the bar should return to, and
 * when leaving the shop it moves a Shop game state back to Intro.
 */
using UnityEngine;

public class CurrencyNotifier : MonoBehaviour {

    [SerializeField] private PanelID currencyNavBackPanelID;

    public void SetCurrencyNavBackPanel() {
        // The panel ID is set per instance in the Inspector, so each screen that uses this
        // component can name its own return panel.
        MapController.Instance.uiCurrency.SetCurrencyNavBackPanel(currencyNavBackPanelID);
    }

    public void NavigateBackFromShop() {
        MapController.Instance.uiCurrency.NavigateBackFromShop();
        // The state changes only when the game is in Shop; any other state is left alone.
        if (GameStateManager.Instance.GameState == GameState.Shop) {
            GameStateManager.Instance.SetGameState(GameState.Intro);
        }
    }
}
