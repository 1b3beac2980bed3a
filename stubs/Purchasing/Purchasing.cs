// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store that initialises with the builder's
// products, priced in the currency of the environment variable STORE_CURRENCY (default USD), and answers
// each purchase as declined (PaymentDeclined) unless a test approved the next payment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>Store-specific product ids.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = id;
            if (storeIDs != null) foreach (var pair in storeIDs) if (pair.Key == GooglePlay.Name) storeId = pair.Value;
            definitions.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
        public ProductMetadata(string priceString, decimal price, string currencyCode) { localizedPriceString = priceString; localizedPrice = price; isoCurrencyCode = currencyCode; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; availableToPurchase = true; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    /// <summary>Test hook of the stand-in (not a Unity API): the store account pays for the next purchase.</summary>
    public static class StoreTestAccount
    {
        internal static bool approveNext;
        public static void ApproveNextPurchase() { approveNext = true; }
    }

    public static class UnityPurchasing
    {
        // Price tiers of the store console in USD: the n-th product the builder adds sits in tier n.
        static readonly decimal[] usdTiers = { 0.99m, 1.99m, 3.99m, 4.99m, 9.99m, 19.99m, 49.99m, 99.99m };
        static readonly Dictionary<string, decimal> perUsd = new Dictionary<string, decimal> {
            { "USD", 1m }, { "BDT", 120m }, { "EUR", 0.9m }, { "GBP", 0.8m }, { "INR", 85m } };

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Unity IAP does not fail for lack of a network; it keeps retrying until the store can
            // be reached. Here, being offline at the moment of the call fails at once with
            // PurchasingUnavailable.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            string currency = Environment.GetEnvironmentVariable("STORE_CURRENCY");
            if (string.IsNullOrEmpty(currency)) currency = "USD";
            decimal rate;
            if (!perUsd.TryGetValue(currency, out rate)) rate = 1m;
            var products = builder.definitions.Select((d, i) =>
            {
                // Unity IAP takes prices from the store listing; here they follow the order of
                // AddProduct. For example, the third product with STORE_CURRENCY=BDT costs 3.99 ×
                // 120 = 478.80, shown as "BDT 478.80".
                decimal price = Math.Round(usdTiers[Math.Min(i, usdTiers.Length - 1)] * rate, 2);
                string text = (currency == "USD" ? "$" : currency + " ") + price.ToString("0.00", CultureInfo.InvariantCulture);
                return new Product(d, new ProductMetadata(text, price, currency));
            }).ToArray();
            var store = new Store(listener, new ProductCollection(products));
            // OnInitialized runs before Initialize returns, unlike Unity IAP, which calls back
            // later once the store has answered.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            readonly List<Product> owned = new List<Product>();
            public ProductCollection products { get; }
            public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!StoreTestAccount.approveNext)
                {
                    Debug.Log("Store: payment for " + product.definition.id + " (" + product.metadata.localizedPriceString + ") declined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                StoreTestAccount.approveNext = false;
                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + product.transactionID + "\"}";
                Debug.Log("Store: payment for " + product.definition.id + " (" + product.metadata.localizedPriceString + ") approved");
                if (product.definition.type != ProductType.Consumable) owned.Add(product);
                // The returned PurchaseProcessingResult is ignored. In Unity IAP, a Pending result
                // leaves the transaction open until ConfirmPendingPurchase.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

            // Consumables are used up; only the non-consumables and subscriptions bought here are sent again.
            public void RestoreTransactions(Action<bool> callback)
            {
                foreach (var p in owned.ToArray()) listener.ProcessPurchase(new PurchaseEventArgs(p));
                callback?.Invoke(true);
            }
        }
    }
}
