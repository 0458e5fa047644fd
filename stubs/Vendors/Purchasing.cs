// Stand-in for Unity IAP (UnityEngine.Purchasing): the store answers every purchase unpaid, with a
// payment-declined failure. Only a test's own call (StoreState.ApproveNextPurchase, visible to the
// test assembly alone) may approve the next purchase, which then reaches ProcessPurchase.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId => id;
        internal ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        /// <summary>
        /// Every product reports itself purchasable here, whereas Unity IAP sets this from the
        /// product data the store returns.
        /// </summary>
        public bool availableToPurchase => true;
        internal Product(string id) { definition = new ProductDefinition(id); }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.all.Add(new Product(id)); return this; }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Initialization finishes at once inside this call, with no store query; Unity IAP instead
        /// reports OnInitialized later and asynchronously.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Store(listener, builder.products), new Store(listener, builder.products));
    }

    internal static class StoreState
    {
        internal static bool approveNext;
        /// <summary>For tests only: the next purchase is paid.</summary>
        internal static void ApproveNextPurchase() => approveNext = true;
        internal static void Reset() => approveNext = false;
    }

    sealed class Store : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;
        public ProductCollection products { get; }
        public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

        public void InitiatePurchase(Product product)
        {
            if (!StoreState.approveNext) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
            StoreState.approveNext = false;
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
