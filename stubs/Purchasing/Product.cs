// Stands in for Unity IAP's Product, ProductDefinition, ProductMetadata, ProductCollection and PurchaseEventArgs.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public decimal localizedPrice { get; private set; }
        public string isoCurrencyCode { get; private set; }

        public ProductMetadata(string priceString, decimal price, string currencyCode)
        {
            localizedPriceString = priceString;
            localizedPrice = price;
            isoCurrencyCode = currencyCode;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> products;

        internal ProductCollection(List<Product> products)
        {
            this.products = products;
        }

        public Product WithID(string id)
        {
            return products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }
}
