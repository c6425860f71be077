// Stands in for Unity IAP (UnityEngine.Purchasing): the billing service connects after 2 s, lists the products and answers every purchase unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { UserCancelled }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ProductDefinition
    {
        /// <summary>
        /// The product type is dropped, and Product.hasReceipt is always false because nothing sets
        /// its receipt.
        /// </summary>
        public ProductDefinition(string id, ProductType type) { this.id = id; }
        public string id { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
        public ProductDefinition definition { get; private set; }
        string _receipt;
        public bool hasReceipt { get { return _receipt != null; } }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; private set; }
        public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener _listener;
            public Store(IStoreListener listener, ProductCollection products) { _listener = listener; this.products = products; }
            public ProductCollection products { get; private set; }
            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }
            /// <summary>
            /// No store page opens: every purchase is reported to the listener as cancelled by the
            /// user, so ProcessPurchase is never called.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                Debug.Log("[IAP] purchase " + (product != null ? product.definition.id : "?") + " not paid");
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
            }

            /// <summary>
            /// Restoring always reports success with nothing restored.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("[IAP] restore: nothing owned");
                callback?.Invoke(true);
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, new ProductCollection(builder.products.ConvertAll(d => new Product(d)).ToArray()));
            Later.Run(2f, () =>
            {
                Debug.Log("[IAP] initialised with " + builder.products.Count + " products");
                listener.OnInitialized(store, store);
            });
        }
    }
}
