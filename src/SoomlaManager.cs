/*
 * Connects the inspector-configured purchase list to the Soomla store. Start subscribes handlers
 * to the static StoreEvents, builds SoomlaCore from inAppItem and initializes the store. The
 * handlers mostly log, but OnMarketPurchase also reacts to specific purchases and turns all ads
 * off for the first configured item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla;
using Soomla.Store;


[Serializable]
public class Items
{
    public string purchaseId;
    public bool isConsumable;
    public Items(){}
}

/// <summary>
/// Registers the store assets and logs purchase events, adding each one to the running string
/// eventLog.
/// </summary>
public class SoomlaManager : MonoBehaviour
{
	public Items[] inAppItem;
    /// <summary>
    /// The log starts as "&lt;nothing&gt;" and only grows, with entries appended without
    /// separators.
    /// </summary>
    string eventLog="<nothing>";
	
	void Start()
	{
		Debug.Log("Initialize Soomla Foo Purchase Items No-" + inAppItem.Length);
		// These two are subscribed before Initialize, so events raised while it runs reach these
		// handlers.
		StoreEvents.OnStoreControllerInitialized += OnStoreControllerInitialized;
		StoreEvents.OnUnexpectedErrorInStore += OnUnexpectedErrorInStore;
        SoomlaStore.Initialize(new SoomlaCore(inAppItem));

		StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;

		//Purchase with Market Callback
		StoreEvents.OnMarketPurchase += OnMarketPurchase;

		// Called when an item purchase process has started
		StoreEvents.OnItemPurchaseStarted += OnItemPurchaseStarted;

		// Called when an item is successfully purchased
		StoreEvents.OnItemPurchased += OnItemPurchased;
	}

	// The store's events are static, so a destroyed manager's handlers are taken off them.
	void OnDestroy()
	{
		StoreEvents.OnStoreControllerInitialized -= OnStoreControllerInitialized;
		StoreEvents.OnUnexpectedErrorInStore -= OnUnexpectedErrorInStore;
		StoreEvents.OnMarketPurchaseStarted -= OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchase -= OnMarketPurchase;
		StoreEvents.OnItemPurchaseStarted -= OnItemPurchaseStarted;
		StoreEvents.OnItemPurchased -= OnItemPurchased;
	}
	
	public void OnMarketPurchaseStarted(PurchasableVirtualItem pvi)
	{
		Debug.Log("OnMarketPurchaseStarted: " + pvi.ItemId);
		
		eventLog=eventLog+"OnMarketPurchaseStarted: " + pvi.ItemId;
	}
	
	
	public void OnItemPurchaseStarted(PurchasableVirtualItem pvi)
	{
		Debug.Log("OnItemPurchaseStarted: " + pvi.ItemId);
		
		eventLog=eventLog+"OnItemPurchaseStarted: " + pvi.ItemId;
	}

  public void OnMarketPurchase(PurchasableVirtualItem pvi, string item, Dictionary<string, string> parameters)
	{
		Debug.Log("OnMarketPurchase: " + pvi.ItemId);
        // Item order in inAppItem matters. Index 0 is the no-ads purchase and sets RemoveAds to 1,
        // which the screens check before showing banners and interstitials; index 1 only logs. A
        // purchase of anything other than item 0 reads inAppItem[1], so the list needs at least
        // two entries.
        if(pvi.ItemId == inAppItem[0].purchaseId)
        {
            Debug.Log("Test Purchased Successfully !");
            Preferences.Instance.RemoveAds = 1;
            ConsoliAds.Instance.hideAllAds();
            ConsoliAds.Instance.HideBanner();
        }
        else if(pvi.ItemId == inAppItem[1].purchaseId)
        {
            Debug.Log("Test Purchased Successfully !");
        }
		eventLog=eventLog+"OnMarketPurchase: " + pvi.ItemId;
	}

	public void OnItemPurchased(PurchasableVirtualItem pvi, string item)
	{
		Debug.Log("OnItemPurchased: " + pvi.ItemId);
		
      	eventLog=eventLog+"OnItemPurchased: " + pvi.ItemId;
	}

	public void OnStoreControllerInitialized()
	{
		Debug.Log("OnStoreControllerInitialized");
      	eventLog+="OnStoreControllerInitialized";
	}

	public void OnUnexpectedErrorInStore(string err)
	{
		Debug.Log("OnUnexpectedErrorInStore" + err);
		eventLog=eventLog+"OnUnexpectedErrorInStore" + err;
		
	}
}
