// Stand-in for the Soomla billing SDK (Bazaar store). No market is reached: every purchase is
// unpaid (cancelled) unless a test's own call marks the product paid; a restore reports the
// products a test marked owned.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla
{
    public class CoreEvents : MonoBehaviour { }
}

namespace Soomla.Store
{
    /// <summary>The store's catalogue, handed to SoomlaStore.Initialize.</summary>
    public interface IStoreAssets
    {
        PurchasableVirtualItem[] GetGoods();
    }

    public class PurchasableVirtualItem
    {
        public string ItemId { get; }
        public string ProductId { get; }
        public PurchasableVirtualItem(string itemId, string productId) { ItemId = itemId; ProductId = productId; }
    }

    public class StoreEvents : MonoBehaviour
    {
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        public static Action<string> OnUnexpectedErrorInStore = delegate { };
        public static Action OnRestoreTransactionsStarted = delegate { };
        public static Action<bool> OnRestoreTransactionsFinished = delegate { };
    }

    public static class SoomlaStore
    {
        static PurchasableVirtualItem[] goods = new PurchasableVirtualItem[0];
        static readonly HashSet<string> paid = new HashSet<string>(), owned = new HashSet<string>();

        /// <summary>Test only: the market will charge this product successfully.</summary>
        public static void SetPaid(string productId) => paid.Add(productId);
        /// <summary>Test only: the account already owns this product, so a restore reports it.</summary>
        public static void SetOwned(string productId) => owned.Add(productId);

        /// <summary>Loads the catalogue and starts a restore, which runs on the next frame.</summary>
        public static void Initialize(IStoreAssets assets)
        {
            goods = assets.GetGoods();
            Host.NextFrame(() =>
            {
                StoreEvents.OnRestoreTransactionsStarted();
                foreach (PurchasableVirtualItem item in goods.Where(g => owned.Contains(g.ProductId)))
                    StoreEvents.OnMarketPurchase(item, item.ItemId, new Dictionary<string, string>());
                StoreEvents.OnRestoreTransactionsFinished(true);
            });
        }

        public static void BuyMarketItem(string productId, string payload)
        {
            PurchasableVirtualItem item = goods.FirstOrDefault(g => g.ProductId == productId);
            if (item == null)
                StoreEvents.OnUnexpectedErrorInStore("unknown product " + productId);
            else if (paid.Contains(productId))
                StoreEvents.OnMarketPurchase(item, payload, new Dictionary<string, string>());
            else
                StoreEvents.OnMarketPurchaseCancelled(item);
        }

        /// <summary>Test only: forgets the catalogue, the marks and every subscriber.</summary>
        public static void Reset()
        {
            goods = new PurchasableVirtualItem[0];
            paid.Clear();
            owned.Clear();
            StoreEvents.OnMarketPurchase = delegate { };
            StoreEvents.OnMarketPurchaseCancelled = delegate { };
            StoreEvents.OnUnexpectedErrorInStore = delegate { };
            StoreEvents.OnRestoreTransactionsStarted = delegate { };
            StoreEvents.OnRestoreTransactionsFinished = delegate { };
        }
    }
}
