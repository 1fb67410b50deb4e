// Service stand-in: Unity IAP (UnityEngine.Purchasing) as a billing service with no store. A
// purchase started by an IAPButton fails as unpaid and reaches the game through
// the button's onPurchaseFailed event, unless the host paid for it beforehand
// (EngineHost.PayNextPurchase), in which case onPurchaseComplete gets the product.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        internal static readonly List<string> paid = new List<string>();

        static UnityPurchasing()
        {
            EngineHost.Cleared += () => paid.Clear();
        }

        /// <summary>The store keeps no transaction log here; there is nothing to clear.</summary>
        public static void ClearTransactionLog() { }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        internal ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        internal Product(string id) { definition = new ProductDefinition(id); }
    }

    /// <summary>The codeless purchase button: its Button's click buys productId.</summary>
    public class IAPButton : MonoBehaviour
    {
        [Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        /// <summary>Unity IAP passes a failure reason too; every failure here is the same one (unpaid).</summary>
        [Serializable] public class OnPurchaseFailedEvent : UnityEvent<Product> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null) button.onClick.AddListener(PurchaseProduct);
        }

        public void PurchaseProduct()
        {
            Product product = new Product(productId);
            if (UnityPurchasing.paid.Remove(productId)) onPurchaseComplete.Invoke(product);
            else onPurchaseFailed.Invoke(product);
        }
    }
}

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>Host side, not Unity IAP's API: the next purchase of the product is paid.</summary>
        public static void PayNextPurchase(string productId)
        {
            Purchasing.UnityPurchasing.paid.Add(productId);
        }
    }
}
