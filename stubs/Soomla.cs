// Stand-in for the store/billing library, which is not in this repository. The market never charges:
// every purchase answers unpaid, unless a test's own call sets StoreInventory.MarketPays.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualGood[] GetGoods();
    }

    public class PurchasableVirtualItem
    {
        public string ItemId;
    }

    public class VirtualGood : PurchasableVirtualItem
    {
        /// <summary>
        /// Only itemId is kept; name, description and purchaseType are dropped, whereas Soomla's
        /// VirtualGood stores them.
        /// </summary>
        public VirtualGood(string name, string description, string itemId, PurchaseWithMarket purchaseType) { ItemId = itemId; }
    }

    /// <summary>Bought once and kept: restored by RestoreTransactions.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseWithMarket purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseWithMarket purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class PurchaseWithMarket
    {
        public PurchaseWithMarket(MarketItem item) { }
    }

    public class MarketItem
    {
        /// <summary>
        /// Product id and price are ignored here; Soomla's MarketItem keeps them for the market
        /// request.
        /// </summary>
        public MarketItem(string productId, double price) { }
    }

    public class VirtualCurrency { }
    public class VirtualCurrencyPack { }
    public class VirtualCategory { }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnItemPurchaseStarted = delegate { };
        public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
        public static Action OnStoreControllerInitialized = delegate { };
        public static Action<string> OnUnexpectedErrorInStore = delegate { };
    }

    public static class SoomlaStore
    {
        internal static VirtualGood[] goods = new VirtualGood[0];
        internal static readonly List<PurchasableVirtualItem> bought = new List<PurchasableVirtualItem>();

        public static void Initialize(IStoreAssets assets)
        {
            goods = assets.GetGoods();
            StoreEvents.OnStoreControllerInitialized();
        }

        /// <summary>Raises OnMarketPurchase again for each lifetime good the market has sold.</summary>
        public static void RestoreTransactions()
        {
            foreach (PurchasableVirtualItem item in bought.ToList())
                StoreEvents.OnMarketPurchase(item, "restored", new Dictionary<string, string>());
        }
    }

    public static class StoreInventory
    {
        /// <summary>The market charges only when a test's own call sets this.</summary>
        public static bool MarketPays;

        public static void BuyItem(string itemId)
        {
            VirtualGood item = SoomlaStore.goods.FirstOrDefault(g => g.ItemId == itemId);
            if (item == null)
            {
                StoreEvents.OnUnexpectedErrorInStore("unknown item " + itemId);
                return;
            }
            StoreEvents.OnItemPurchaseStarted(item);
            StoreEvents.OnMarketPurchaseStarted(item);
            if (!MarketPays)
            {
                Debug.Log("Market: " + itemId + " not paid");
                return;
            }
            if (item is LifetimeVG && !SoomlaStore.bought.Any(b => b.ItemId == itemId)) SoomlaStore.bought.Add(item);
            StoreEvents.OnMarketPurchase(item, "paid", new Dictionary<string, string>());
            StoreEvents.OnItemPurchased(item, "paid");
        }
    }
}
