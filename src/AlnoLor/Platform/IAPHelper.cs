/*
 * Wraps Unity IAP. Init adds the listed products and starts store setup, and this object receives
 * the store's callbacks as its IStoreListener. The controller and extensions saved in
 * OnInitialized gate the other calls, so lookups, purchases and restores do nothing until then.
 * The onHandlePurcase delegate, when set, decides each purchase result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace AlnoLor
{
    public class IAPProduct
    {
        public string productID;
        public ProductType productType;
    }

    /// <summary>
    /// 内购
    /// </summary>
    public class IAPHelper : IStoreListener
    {
        private IStoreController _controller;
        private IExtensionProvider _extensions;
        private Action _onInit;

        /// <summary>
        /// Returning Pending keeps the transaction open so the store delivers it again later;
        /// Complete finalizes it.
        /// </summary>
        public Func<PurchaseEventArgs, PurchaseProcessingResult> onHandlePurcase;

        public void Init(List<IAPProduct> products, Action onInit)
        {
            // Replaces any callback still waiting from an earlier Init.
            _onInit = onInit;
            // When the store is already set up, the callback runs at once and products is not
            // read.
            if (IsInitialized())
            {
                _CallInit();
                return;
            }
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var product in products)
            {
                builder.AddProduct(product.productID, product.productType);
            }
            // Setup finishes later, in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsInitialized()
        {
            return _controller != null && _extensions != null;
        }

        public Product GetProductInfo(string productID)
        {
            if (!IsInitialized())
            {
                // Returns null before setup. WithID also gives null for an unknown id, and in both
                // cases BuyProductByID logs an error and returns.
                return null;
            }
            return _controller.products.WithID(productID);
        }

        public void BuyProductByID(string productID)
        {
            Product product = GetProductInfo(productID);
            if (product == null)
            {
                Debug.LogError("[IAP] product not found: " + productID);
                return;
            }
            _controller.InitiatePurchase(product);
        }

        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                return;
            }
            // Uses the Apple store extension; the result is only logged.
            _extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
            {
                LTDebug.Log("[IAP] restore purchases: {0}", result);
            });
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            _extensions = extensions;
            _CallInit();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // On failure the waiting init callback is kept and not called.
            Debug.LogError("[IAP] init failed: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            if (onHandlePurcase != null)
            {
                return onHandlePurcase(e);
            }
            // With no handler, every purchase is finalized at once.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.LogError(string.Format("[IAP] purchase failed: {0} {1}", product.definition.id, reason));
        }

        private void _CallInit()
        {
            // Cleared before the call, so each Init callback runs at most once and may itself call
            // Init.
            Action cb = _onInit;
            _onInit = null;
            if (cb != null)
            {
                cb();
            }
        }
    }
}
