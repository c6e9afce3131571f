// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: it initializes, and every purchase fails as unpaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IExtensionProvider { }
    public interface IStoreController { void InitiatePurchase(string productId); }
    public interface IPurchasingModule { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition { id = id, type = type }); return this; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized is called inside Initialize, before it returns, while Unity IAP
            // answers later and asynchronously.
            listener.OnInitialized(new Store(listener, builder.products), new Extensions());
        }

        class Extensions : IExtensionProvider { }

        class Store : IStoreController
        {
            readonly IStoreListener listener;
            readonly List<ProductDefinition> products;
            public Store(IStoreListener listener, List<ProductDefinition> products) { this.listener = listener; this.products = products; }
            public void InitiatePurchase(string productId)
            {
                var product = new Product { definition = products.Find(p => p.id == productId) ?? new ProductDefinition { id = productId } };
                // The failure reaches the listener before InitiatePurchase returns, so
                // ProcessPurchase is never called.
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
