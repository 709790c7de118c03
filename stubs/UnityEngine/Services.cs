// Plain stand-ins for outside services: Unity Ads (an ad always runs and reports the result that the setting
// STANDIN_AD_RESULT names: Finished by default, Skipped or Failed), Firebase Cloud Messaging (push), and Unity
// IAP (the store answers every purchase unpaid; only a test's own call can approve one).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        public static bool isSupported => true;
        public static void Initialize(string gameId) => initialized = true;
        /// <summary>
        /// Any placement counts as ready once Initialize has run, unlike Unity Ads, which readies
        /// each placement after loading its ad.
        /// </summary>
        public static bool IsReady(string placementId) => initialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (!Enum.TryParse(Environment.GetEnvironmentVariable("STANDIN_AD_RESULT"), out ShowResult result)) result = ShowResult.Finished;
            Console.WriteLine("Advertisement: " + placementId + " -> " + result);
            Engine.Later(() => showOptions.resultCallback?.Invoke(result));
        }

        internal static void Reset() => initialized = false;
    }
}

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; internal set; }
    }

    public class FirebaseMessage
    {
        public string From { get; internal set; }
        public IDictionary<string, string> Data { get; internal set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; internal set; }
    }

    public static class FirebaseMessaging
    {
        static EventHandler<TokenReceivedEventArgs> tokenReceived;

        // A new handler is given a newly made token at once.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                tokenReceived += value;
                value(null, new TokenReceivedEventArgs { Token = Guid.NewGuid().ToString("N") });
            }
            remove { tokenReceived -= value; }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        // Delivers a push message with this data, as the host's push command and tests do.
        public static void Deliver(IDictionary<string, string> data) =>
            MessageReceived?.Invoke(null, new MessageReceivedEventArgs { Message = new FirebaseMessage { From = "stand-in", Data = data } });

        internal static void Reset()
        {
            tokenReceived = null;
            MessageReceived = null;
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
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
        Unknown,
    }

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }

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
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal List<Product> list = new List<Product>();
        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        /// <summary>
        /// The modules passed in are ignored, unlike Unity IAP, which uses them to choose the
        /// store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.list.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static readonly HashSet<string> approved = new HashSet<string>();

        /// <summary>
        /// This stub always reports success, unlike Unity IAP, which calls OnInitializeFailed when
        /// purchasing or the products are unavailable.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            Engine.Later(() => listener.OnInitialized(new Store(listener, builder.products), new Extensions()));

        // For tests only: the store approves the next purchase of this product; nothing else ever pays.
        public static void ApprovePurchase(string productId) => approved.Add(productId);

        internal static void Reset() => approved.Clear();

        class Extensions : IExtensionProvider { }

        class Store : IStoreController
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                Engine.Later(() =>
                {
                    if (product != null && approved.Remove(product.definition.id))
                    {
                        var bought = new Product { definition = product.definition, transactionID = Guid.NewGuid().ToString("N") };
                        // The returned result is ignored, unlike Unity IAP, which keeps a Pending
                        // purchase and sends it again until it is confirmed.
                        listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = bought });
                    }
                    else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }
        }
    }
}
