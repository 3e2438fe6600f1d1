// Stand-in for the Unity Ads 2.x API (UnityEngine.Advertisements: an ad-service stand-in, no real
// ads) and the Unity IAP API (UnityEngine.Purchasing: a billing stand-in that answers unpaid and
// never completes a purchase): not the real services.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;

        /// <summary>
        /// Always true here; Unity answers whether the running platform supports Unity Ads.
        /// </summary>
        public static bool isSupported { get { return true; } }

        public static bool isInitialized { get { return initialized; } }

        /// <summary>
        /// appId and testMode are ignored; Unity uses the game ID to connect to the ad service, and
        /// serves test ads when testMode is true.
        /// </summary>
        public static void Initialize(string appId, bool testMode)
        {
            initialized = true;
        }

        // Every placement is ready once initialized.
        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        // The "ad" is watched to the end: resultCallback(Finished) on the next frame.
        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement.Show: " + placementId);
            if (options != null && options.resultCallback != null)
            {
                Action<ShowResult> callback = options.resultCallback;
                Engine.RunNextFrame(() => callback(ShowResult.Finished));
            }
        }

        internal static void Reset()
        {
            initialized = false;
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing.Security
{
    // Only here so that the namespace exists; the game imports it and uses nothing in it.
    public class IAPSecurityException : Exception
    {
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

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

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        /// <summary>
        /// Always false, so no product can be bought; Unity IAP sets this from the product data the
        /// store returns.
        /// </summary>
        public bool availableToPurchase { get { return false; } }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> products = new List<Product>();

        internal ProductCollection(IEnumerable<Product> products)
        {
            this.products.AddRange(products);
        }

        public Product WithID(string id)
        {
            return products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored and each call gives a new builder; Unity IAP uses the modules to
        /// choose the store that handles purchases.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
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
        // No store here: the listener hears OnInitializeFailed(PurchasingUnavailable) next frame.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Engine.RunNextFrame(() => listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable));
        }
    }
}
