// Stands in for Unity IAP's UnityPurchasing, ConfigurationBuilder and StandardPurchasingModule: a local store holding the configured products that answers purchases unpaid unless a test sets StoreWillPay.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Stand-in only, for tests: when true the store pays for purchases (ProcessPurchase), else the user cancels them. Only tests set it.
        public static bool StoreWillPay = false;

        internal const decimal Price = 0.99m;

        internal static LocalStoreController controller;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
            {
                products.Add(new Product(definition, new ProductMetadata("$" + Price.ToString(System.Globalization.CultureInfo.InvariantCulture), Price, "USD")));
            }
            controller = new LocalStoreController(listener, new ProductCollection(products));
            listener.OnInitialized(controller, controller);
        }
    }

    internal class LocalStoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener listener;
        private int transactions;

        public ProductCollection products { get; private set; }

        public LocalStoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                Debug.LogError("Store: unknown product " + productId);
                return;
            }

            List<IAPButton> buttons = IAPButton.active.FindAll(b => b.productId == productId);
            if (!UnityPurchasing.StoreWillPay)
            {
                Debug.Log("Store: purchase of " + productId + " cancelled");
                foreach (IAPButton button in buttons)
                {
                    button.onPurchaseFailed.Invoke(product, PurchaseFailureReason.UserCancelled);
                }
                listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                return;
            }

            transactions++;
            product.transactionID = "local." + transactions;
            product.receipt = "{\"Store\":\"Local\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
            Debug.Log("Store: purchased " + productId);
            foreach (IAPButton button in buttons)
            {
                button.onPurchaseComplete.Invoke(product);
            }
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
