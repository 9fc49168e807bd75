// Stands in for Unity IAP's Codeless IAPButton: shows the product's store price in priceText, on click buys productId from the store and reports the result through its events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    [RequireComponent(typeof(Button))]
    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        internal static readonly List<IAPButton> active = new List<IAPButton>();

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();
        public Text priceText;

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(PurchaseProduct);
            Product product = UnityPurchasing.controller == null ? null : UnityPurchasing.controller.products.WithID(productId);
            if (product != null && priceText != null)
            {
                priceText.text = product.metadata.localizedPriceString;
            }
        }

        private void OnEnable()
        {
            active.Add(this);
        }

        private void OnDisable()
        {
            active.Remove(this);
        }

        public void PurchaseProduct()
        {
            if (UnityPurchasing.controller == null)
            {
                Debug.Log("Store: not initialised, cannot buy " + productId);
                return;
            }
            UnityPurchasing.controller.InitiatePurchase(productId);
        }
    }
}
