// Stand-in for Unity IAP (UnityEngine.Purchasing): the store initialises with the products the game
// adds to its ConfigurationBuilder (while the device is offline it waits until the network is back),
// every purchase fails as PaymentDeclined, and a restore finds nothing. Only
// TestStore.ApproveNextPurchase(), called by a test, lets one purchase through.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum AppStore { NotSpecified, GooglePlay }

    public enum InitializationFailureReason { NoProductsAvailable = 1 }

    public enum PurchaseFailureReason
    {
        ProductUnavailable = 2, PaymentDeclined = 5
    }

    public enum PurchaseProcessingResult { Complete }

    public interface IPurchasingModule { }

    /// <summary>The platform's store module; this build runs on no app store.</summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => s_Instance;
        /// <summary>
        /// Always NotSpecified in this stub, whereas Unity IAP reports the store it runs against,
        /// such as GooglePlay on a Google Play Android build.
        /// </summary>
        public AppStore appStore => AppStore.NotSpecified;
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description)
        {
            localizedPriceString = priceString; localizedTitle = title; localizedDescription = description;
        }
        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // The metadata is fixed here: the price string is always "$0.99", the title is the
            // product id and the description is empty. Unity IAP fills these from the store's
            // product listing instead.
            metadata = new ProductMetadata("$0.99", definition.id, "");
        }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> m_ById;
        internal ProductCollection(IEnumerable<Product> products)
        {
            all = products.ToArray();
            m_ById = all.ToDictionary(p => p.definition.id);
        }
        public Product[] all { get; }
        public Product WithID(string id) => id != null && m_ById.TryGetValue(id, out Product p) ? p : null;
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;
        public Product purchasedProduct { get; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
        private ConfigurationBuilder() { }
        /// <summary>
        /// The modules passed in are ignored here; in Unity IAP they supply the store that the
        /// products are configured for.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.RemoveAll(p => p.id == id);
            m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        /// <summary>Calls back at once, or once the network is back: OnInitialized with the builder's
        /// products, or OnInitializeFailed(NoProductsAvailable) when there are none.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Application.s_WhenOnline += () => Initialize(listener, builder);
                return;
            }
            if (builder.m_Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new DecliningStore(listener, builder.m_Products.Select(d => new Product(d)));
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>For tests only: lets exactly the next purchase through.</summary>
    public static class TestStore
    {
        internal static bool s_ApproveNext;

        /// <summary>For tests only: the next InitiatePurchase succeeds (ProcessPurchase is called)
        /// instead of failing as PaymentDeclined.</summary>
        public static void ApproveNextPurchase() => s_ApproveNext = true;
    }

    internal sealed class DecliningStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener m_Listener;

        internal DecliningStore(IStoreListener listener, IEnumerable<Product> products)
        {
            m_Listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                m_Listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!TestStore.s_ApproveNext)
            {
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            TestStore.s_ApproveNext = false;
            m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

        /// <summary>
        /// Reports success at once without calling ProcessPurchase, whereas Unity IAP on Apple
        /// stores replays each restored purchase through ProcessPurchase before this callback.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) => callback?.Invoke(true);
    }
}
