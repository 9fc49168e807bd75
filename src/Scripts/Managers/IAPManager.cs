/*
 * Sets up Unity IAP with four products as a persistent singleton, then applies purchases.
 * ProcessPurchase either leaves a purchase to a matching on-screen IAP button or grants it
 * directly through OnPurchaseComplete, which updates inventory or save flags, logs analytics and
 * notifies subscribers. Buttons join and leave the on-screen list through AddButton and
 * RemoveButton. GetProduct needs OnInitialized to have run first, because the store controller is
 * set only there; ready tells callers when that has happened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPManager : MonoBehaviour, IStoreListener {

    public const string kProductPileOTokens = "au.com.jalletra.dumbwaystodie2.skus.tokenbundle1";
    public const string kProductMountainOTokens = "au.com.jalletra.dumbwaystodie2.skus.tokensbundle2";
    public const string kProductKidsMode = "au.com.jalletra.dumbwaystodie2.skus.kidsmode";
    public const string kProductRemoveAds = "au.com.jalletra.dumbwaystodie2.skus.adfree";

    /// <summary>
    /// Set by the first instance to wake; any later instance removes itself.
    /// </summary>
    public static IAPManager Instance;

    DebugLogging logging;

    /// <summary>
    /// False until OnInitialized runs, and it stays false if initialisation fails.
    /// </summary>
    public bool ready {
        get;
        private set;
    }

    IStoreController storeController;

    public delegate void OnPurchaseCompleteF(Product product);
    /// <summary>
    /// Invoked at the end of OnPurchaseComplete, after rewards are saved and analytics logged; null
    /// means no subscriber.
    /// </summary>
    public OnPurchaseCompleteF onPurchaseComplete;

    /// <summary>
    /// list of active iap buttons on screen
    /// </summary>
    List<IAPButtonListener> activeButtons;

    // Unity
    //
    // --------------------------------------------------------------------------------------------

    void Awake() {
        ready = false;

        logging = new DebugLogging(DebugLogging.DebugTypes.None);

        // A second IAPManager destroys only this component, not its GameObject, and returns before
        // initialising purchasing again.
        if(Instance == null) {
            Instance = this;
        } else {
            Destroy(this);
            return;
        }

        // Keeps the singleton alive across scene loads.
        DontDestroyOnLoad(this);

        logging.Log("Initialising IAP...");

        // keep track of any active iap buttons on screen
        activeButtons = new List<IAPButtonListener>();

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Token bundles are consumable and can be bought repeatedly; kids mode and ad removal are
        // non-consumable.
        builder.AddProduct(kProductPileOTokens, ProductType.Consumable);
        builder.AddProduct(kProductMountainOTokens, ProductType.Consumable);
        builder.AddProduct(kProductKidsMode, ProductType.NonConsumable);
        builder.AddProduct(kProductRemoveAds, ProductType.NonConsumable);

        // Initialisation finishes asynchronously through OnInitialized or OnInitializeFailed on
        // this listener.
        UnityPurchasing.Initialize(this, builder);
    }

    // Public
    //
    // --------------------------------------------------------------------------------------------
    /// <summary>
    /// Called when iap is initialised
    /// </summary>
    /// <param name="controller"></param>
    /// <param name="extensions"></param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        storeController = controller;
        ready = true;

        logging.Log("IAP initialised");
    }

    /// <summary>
    /// Called when it failed to initialise iap
    /// </summary>
    /// <param name="error"></param>
    public void OnInitializeFailed(InitializationFailureReason error) {
        logging.LogWarning("IAP init failed " + error.ToString());
    }

    /// <summary>
    /// Add a button to activebutton list
    /// </summary>
    /// <param name="listener"></param>
    public void AddButton(IAPButtonListener listener) {
        // A listener added twice appears twice, and RemoveButton takes out one occurrence per
        // call.
        activeButtons.Add(listener);
    }

    /// <summary>
    /// Remove a button from active bitton list
    /// </summary>
    /// <param name="listener"></param>
    public void RemoveButton(IAPButtonListener listener) {
        activeButtons.Remove(listener);
    }

    public Product GetProduct(string id) {
        // Before OnInitialized, storeController is still null.
        return storeController.products.WithID(id);
    }

    // Called when a purchase completes.
    //
    // May be called at any time after OnInitialized).
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        // Find the button that has this product id and ask them to call back OnPurchaseComplete.
        // Otherwise just manually invoke OnPurchaseComplete
        foreach(var button in activeButtons) {
            // When a matching button is on screen, the purchase is marked complete here without
            // granting anything; granting is left to that button.
            if(button.iAPButton.productId == e.purchasedProduct.definition.id) {
                return PurchaseProcessingResult.Complete; // returning complete button button to call OnPurcaseComplete
            }
        }

        // No matching button is on screen, so rewards are granted directly.
        OnPurchaseComplete(e.purchasedProduct);
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseComplete(Product product) {
        switch(product.definition.id) {
            // Tokens are added and the inventory saved immediately per purchase: 5 for the small
            // bundle, 75 for the large.
            case kProductPileOTokens:
                Inventory.Currencies.Add(Inventory.CurrencyTypes.Tokens, 5);
                Inventory.Save();
                break;
            case kProductMountainOTokens:
                Inventory.Currencies.Add(Inventory.CurrencyTypes.Tokens, 75);
                Inventory.Save();
                break;
            case kProductKidsMode:
                SaveState.Save("isKidsMode", true);
                // Highscores are refreshed only when a map is present, while the leaderboard cache
                // is cleared whenever a Leaderboards instance exists.
                if(MapController.Instance != null) {
                    MapController.Instance.RefreshKidsModeThings();
                    Leaderboards.instance.cache.RefreshPersistentHighscores();
                }

                if(Leaderboards.instance != null) {
                    Leaderboards.instance.cache.Clear();
                }

                // Other listeners learn of the kids mode change through the game observer.
                Observers.game.Dispatch(new GameObserver.ToggleKidsMode { enabled = true });

                break;
            case kProductRemoveAds:
                SaveState.Save("hasAdFreeMode", true);
                break;
        }

        logging.Log("Successfully purchased product " + ProductToString(product));
        // Every product, including an id that matches no case, sets hasPurchased, and Flush
        // follows the per-product saves.
        SaveState.Save("hasPurchased", true);
        SaveState.Flush();

        var metadata = product.metadata;

        // analytics
		Analytics.LogGenericPurchase(product, 1);

        // The event carries the product id and the store's ISO currency code, not the price.
        Dictionary<string, object> properties = new Dictionary<string, object> {
            { "id",   product.definition.id },
            { "currency",  metadata.isoCurrencyCode },
        };
        Analytics.LogEvent(Constants.Analytics.kEvIAPPurchase, properties);

        // Subscribers run last, after rewards and flags are saved.
        if(this.onPurchaseComplete != null) {
            this.onPurchaseComplete(product);
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
        // A failure only logs and reports analytics; nothing is granted or saved.
        logging.LogWarning(string.Format("Failed to purchase product. Reason: {0}. Product: {1}", reason.ToString(), ProductToString(product)));

        Analytics.LogEvent(Constants.Analytics.kEvIAPPurchaseFailed, new Dictionary<string, object> {
            { "reason", reason.ToString() },
        });
    }

    // Internal
    //
    // --------------------------------------------------------------------------------------------
    string ProductToString(Product product) {
        // Builds a description with receipt and transaction id, used only in log messages.
        return string.Format("product id: {0}, has receipt: {1}, receipt: {2}, transaction id: {3}, \n\t\t\tcurrency code: {4}, price: {5}, price string: {6}",
			product.definition.id,
			product.hasReceipt,
			product.receipt,
			product.transactionID,
			product.metadata.isoCurrencyCode,
			product.metadata.localizedPrice,
			product.metadata.localizedPriceString
		);
    }
}
