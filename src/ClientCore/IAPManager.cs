/*
 * Wraps Unity IAP in a lazily created singleton that is also its own store listener. Init maps
 * each item by product id, adds its store ids, and hands the builder to UnityPurchasing.
 * OnInitialized then keeps the controller and extensions that every purchase needs. BuyProductID
 * holds the item and both callbacks until the store answers through ProcessPurchase or
 * OnPurchaseFailed, and Finish clears them so the next purchase can start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace ClientCore
{
    /// <summary>
    /// Real-money purchases through Unity IAP. Init registers the products; BuyProductID buys one
    /// by its product id and answers with exactly one of its two callbacks. One purchase at a time.
    /// </summary>
    public class IAPManager : IStoreListener
    {
        private static IAPManager _instance;

        public static IAPManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new IAPManager();
                }
                return _instance;
            }
        }

        private IStoreController _controller;
        private IExtensionProvider _extensions;
        private Dictionary<string, IAPItem> _items = new Dictionary<string, IAPItem>();

        private IAPItem _buyingItem;
        private Action<IAPItem> _onSuccess;
        private Action _onFail;

        private IAPManager()
        {
        }

        /// <summary>
        /// Both fields are set together only in OnInitialized, so before that (or after
        /// OnInitializeFailed) every purchase fails at once.
        /// </summary>
        private bool IsInitialized()
        {
            return _controller != null && _extensions != null;
        }

        public void Init(List<IAPItem> items)
        {
            // Once initialized, later calls are ignored and the first item list stays. A call made
            // before the store answers rebuilds _items and starts another initialization.
            if (IsInitialized())
            {
                return;
            }
            _items.Clear();
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            for (int i = 0; i < items.Count; i++)
            {
                IAPItem item = items[i];
                // If two items share a product id, the later one replaces the earlier in the
                // lookup.
                _items[item.productId] = item;
                IDs ids = new IDs();
                if (!string.IsNullOrEmpty(item.idGooglePlayStore))
                {
                    ids.Add(item.idGooglePlayStore, GooglePlay.Name);
                }
                if (!string.IsNullOrEmpty(item.idAppleStore))
                {
                    ids.Add(item.idAppleStore, AppleAppStore.Name);
                }
                builder.AddProduct(item.productId, item.productType, ids);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        public void BuyProductID(string productId, Action<IAPItem> onSuccess, Action onFail)
        {
            if (!IsInitialized())
            {
                Debug.LogError("IAP: not initialized");
                if (onFail != null)
                {
                    onFail();
                }
                return;
            }
            // _buyingItem marks a running purchase: it is set below and cleared only by Finish.
            if (_buyingItem != null)
            {
                Debug.LogError("IAP: a purchase is already running");
                if (onFail != null)
                {
                    onFail();
                }
                return;
            }
            Product product = _controller.products.WithID(productId);
            IAPItem item;
            // Fails if the store does not know the id, cannot sell it now, or Init was not given
            // an item with that id.
            if (product == null || !product.availableToPurchase || !_items.TryGetValue(productId, out item))
            {
                Debug.LogError("IAP: no product " + productId);
                if (onFail != null)
                {
                    onFail();
                }
                return;
            }
            // The store's callbacks read these fields to find the item and the caller to answer.
            _buyingItem = item;
            _onSuccess = onSuccess;
            _onFail = onFail;
            _controller.InitiatePurchase(product);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("IAP: initialized");
            _controller = controller;
            _extensions = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError("IAP: initialize failed: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            string id = e.purchasedProduct.definition.id;
            Action<IAPItem> onSuccess = null;
            IAPItem item = null;
            // Only a purchase whose id matches the running one reaches onSuccess. Any other id
            // leaves the running purchase waiting.
            if (_buyingItem != null && _buyingItem.productId == id)
            {
                item = _buyingItem;
                onSuccess = _onSuccess;
                // Finish runs before the callback, so onSuccess may start another purchase.
                Finish();
            }
            else
            {
                // A purchase this run did not start (restored or left over): nobody waits for it.
                Debug.LogWarning("IAP: unexpected purchase " + id);
            }
            if (onSuccess != null)
            {
                onSuccess(item);
            }
            // Every purchase, expected or not, is reported as complete, so the store does not
            // deliver it again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.Log("IAP: purchase failed: " + (product == null ? "?" : product.definition.id) + " " + reason);
            // A failure ends the running purchase whatever product it names. The callback is
            // copied first because Finish nulls the field.
            Action onFail = _onFail;
            Finish();
            if (onFail != null)
            {
                onFail();
            }
        }

        private void Finish()
        {
            _buyingItem = null;
            _onSuccess = null;
            _onFail = null;
        }
    }
}
