// Stands in for Unity IAP's interfaces (UnityEngine.Purchasing): the store listener the game implements and the controller it is given.
namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }
}
