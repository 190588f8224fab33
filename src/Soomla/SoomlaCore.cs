/*
 * Defines the store assets passed to SoomlaStore.Initialize. The constructor turns each Items
 * entry into a virtual good at the same index. Non-consumable entries become lifetime goods and
 * consumable ones become single-use goods, each bought through the market under its purchase id at
 * 0.99. goods is static, so MainMenu reads goods[0] directly, and each new instance replaces the
 * array.
 */
using System;
using UnityEngine;
using Soomla;
using Soomla.Store;

namespace Soomla
{
	public class SoomlaCore : IStoreAssets 
	{
		public static VirtualGood[] goods;
		
		
		public SoomlaCore(Items[] purchases)
		{
			goods = new VirtualGood[purchases.Length];
			for (int i=0; i<purchases.Length; i++)
			{
				if(!purchases[i].isConsumable)
				{
					//no ad
					Debug.Log("Ad created");
					goods[i] = new LifetimeVG(
						"No Ads", 							// name
						"Test purchase of MANAGED item.", 	// description
						purchases[i].purchaseId, 									// item id
						new PurchaseWithMarket(new MarketItem(purchases[i].purchaseId, 0.99)));	
				}
				else
				{
					
					Debug.Log("no Ad created");
					goods[i] = new SingleUseVG(
						"Coin Pack", 							// name
						"Test purchase of MANAGED item.", 	// description
						purchases[i].purchaseId, 									// item id
						new PurchaseWithMarket(new MarketItem(purchases[i].purchaseId, 0.99)));
					//Consumable
				}
				Debug.Log("purchaseID:"+purchases[i].purchaseId);
			}
			
			Debug.Log("Constructor Ends ..!");
			Debug.Log("Soomla Test Num of Purchase items in Goods Array- " + goods.Length);
		}
			
		public int GetVersion()
		{
			// Version 0, with no currencies, currency packs or categories; goods are the only
			// assets offered.
			return 0;
		}
		
		public VirtualCurrency[] GetCurrencies()
		{
			return new VirtualCurrency[]{};
		}

		public VirtualCurrencyPack[] GetCurrencyPacks()
		{
			return new VirtualCurrencyPack[]{};
		}

		public VirtualCategory[] GetCategories()
		{
			return new VirtualCategory[]{};
		}

		public VirtualGood[] GetGoods()
		{
			Debug.Log("Get Goods call !");
			return goods;
		}
	}
}
