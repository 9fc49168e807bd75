using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Registers its IAP button with the IAPManager while enabled, so purchases of its product complete through the button (wired to OnPurchaseComplete).
/// </summary>
public class IAPButtonListener : MonoBehaviour {

    public IAPButton iAPButton;

    void OnEnable() {
        if(IAPManager.Instance != null) {
            IAPManager.Instance.AddButton(this);
        }
    }

    void OnDisable() {
        if(IAPManager.Instance != null) {
            IAPManager.Instance.RemoveButton(this);
        }
    }

    /// <summary>
    /// Its IAP button's onPurchaseComplete: the purchase IAPManager left to the button.
    /// </summary>
    public void OnPurchaseComplete(Product product) {
        IAPManager.Instance.OnPurchaseComplete(product);
    }
}
