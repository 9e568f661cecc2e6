// Stand-in for Unity IAP: the store API that the game's IAPManager initializes and buys through.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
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

        void InitiatePurchase(Product product);
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }

        public ProductType type { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; private set; }

        public bool availableToPurchase
        {
            // Always true in this stub, so every defined product counts as buyable; in Unity IAP
            // this depends on the store's metadata for the product.
            get { return true; }
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> list = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition definition in definitions)
            {
                list.Add(new Product(definition));
            }
        }

        public Product WithID(string id)
        {
            return list.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    /// <summary>
    /// Store-specific product ids. The stand-in store is neither Google Play nor the App Store, so it
    /// sells each product under its own id.
    /// </summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> storeIds = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                storeIds[store] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return storeIds.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }

        /// <summary>
        /// The store-specific ids are ignored in this stub, so each product is known only under its
        /// own id; Unity IAP uses the IDs to map each store's id onto the product.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            return AddProduct(id, type);
        }
    }

    /// <summary>
    /// Initialization and purchases answer the listener before the call returns.
    /// </summary>
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener.OnInitialized(new StoreController(listener, new ProductCollection(builder.products)), new ExtensionProvider());
        }

        private sealed class ExtensionProvider : IExtensionProvider
        {
        }

        private sealed class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            internal StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (product == null || products.WithID(product.definition.id) != product)
                {
                    Console.WriteLine("Purchasing: no such product");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!StandInStore.PayNextPurchases)
                {
                    Console.WriteLine("Purchasing: " + product.definition.id + " not paid (PaymentDeclined)");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                Console.WriteLine("Purchasing: " + product.definition.id + " paid");
                // The result of ProcessPurchase is ignored here, so a Pending answer is treated
                // like Complete; in Unity IAP a pending purchase stays open until the game
                // confirms it, and the store hands it back on a later start.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
