// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that never takes payment. It knows the
// products it was configured with (title = product id, price "$0.99" placeholder); every purchase it
// is asked for is declined (PaymentDeclined) through the listener's OnPurchaseFailed. Only a test's own
// call (IAPButton.IAPButtonStoreManager.TestCompletePurchase) hands a completed purchase to a listener.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable
    }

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
        public string localizedTitle { get; private set; }

        public ProductMetadata(string priceString, string title)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        // The id of the last purchase of this product; null until one completes.
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }

        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return Array.Find(all, p => p.definition.id == id);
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

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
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

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            // The module argument is ignored in this stub, unlike Unity IAP, which configures the
            // builder from it.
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
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            // Titles and prices are fixed here, with the product id as the title and "$0.99" as
            // the price, unlike Unity IAP, which takes both from the store.
            StandInStore store = new StandInStore(listener, builder.products.ConvertAll(d => new Product(d, new ProductMetadata("$0.99", d.id))).ToArray());
            // Here the listener hears of success before Initialize returns, whereas Unity IAP
            // reports it later, once the store has answered.
            listener.OnInitialized(store, store);
        }
    }

    // The store behind one Initialize call: it declines every purchase asked of it.
    internal class StandInStore : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        public StandInStore(IStoreListener listener, Product[] products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
        }

        // Stand-in only, reached from a test's own call: a paid purchase, handed to the listener as the
        // store hands a real one.
        public PurchaseProcessingResult CompletePurchase(string productId, string transactionId)
        {
            Product product = products.WithID(productId);
            if (product == null) throw new ArgumentException("The store has no product " + productId);
            product.transactionID = transactionId;
            return listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
