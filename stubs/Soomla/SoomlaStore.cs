// Stand-in for the billing SDK's store and inventory: Initialize keeps the assets and reports the
// market items with their prices; every purchase through the market answers unpaid (cancelled,
// balance unchanged). Only a test's own call, CompletePurchaseForTest, makes a purchase go through.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soomla.Store
{
	public static class SoomlaStore
	{
		static IStoreAssets assets = null;
		static Dictionary<string, int> balances = new Dictionary<string, int>();

		public static void Initialize(IStoreAssets storeAssets)
		{
			if (storeAssets == null)
				throw new ArgumentNullException(nameof(storeAssets));
			assets = storeAssets;

			StoreEvents.BillingSupported();
			StoreEvents.SoomlaStoreInitialized();

			StoreEvents.MarketItemsRefreshStarted();
			List<MarketItem> items = new List<MarketItem>();
			foreach (PurchasableVirtualItem item in Purchasables())
			{
				PurchaseWithMarket market = item.PurchaseType as PurchaseWithMarket;
				if (market != null)
					items.Add(market.MarketItem);
			}
			StoreEvents.MarketItemsRefreshFinished(items);
		}

		// Test-only: the market answers "paid" for this item, as a real payment would. The game
		// never calls this; a test calls it to see what the game does after a purchase.
		public static void CompletePurchaseForTest(string itemId)
		{
			PurchasableVirtualItem item = Find(itemId);
			StoreEvents.MarketPurchase(item, string.Empty, new Dictionary<string, string>());
			StoreEvents.ItemPurchased(item, string.Empty);

			VirtualCurrencyPack pack = item as VirtualCurrencyPack;
			if (pack != null)
			{
				VirtualCurrency currency = assets.GetCurrencies().FirstOrDefault(c => c.ItemId == pack.CurrencyItemId);
				if (currency == null)
					throw new InvalidOperationException("unknown currency " + pack.CurrencyItemId + " in pack " + itemId);
				int balance = Add(currency.ItemId, pack.CurrencyAmount);
				StoreEvents.CurrencyBalanceChanged(currency, balance, pack.CurrencyAmount);
			}
			else
			{
				int balance = Add(item.ItemId, 1);
				StoreEvents.GoodBalanceChanged((VirtualGood)item, balance, 1);
			}
		}

		internal static void Buy(string itemId)
		{
			PurchasableVirtualItem item = Find(itemId);
			if (!(item.PurchaseType is PurchaseWithMarket))
				throw new InvalidOperationException("item " + itemId + " is not sold on the market");
			StoreEvents.MarketPurchaseStarted(item);
			StoreEvents.MarketPurchaseCancelled(item);
		}

		internal static int Balance(string itemId)
		{
			int balance;
			return balances.TryGetValue(itemId ?? string.Empty, out balance) ? balance : 0;
		}

		static int Add(string itemId, int amount)
		{
			int balance = Balance(itemId) + amount;
			balances[itemId] = balance;
			return balance;
		}

		static IEnumerable<PurchasableVirtualItem> Purchasables()
		{
			return assets.GetCurrencyPacks().Cast<PurchasableVirtualItem>().Concat(assets.GetGoods());
		}

		static PurchasableVirtualItem Find(string itemId)
		{
			if (assets == null)
				throw new InvalidOperationException("store not initialised");
			PurchasableVirtualItem item = Purchasables().FirstOrDefault(i => i.ItemId == itemId);
			if (item == null)
				throw new ArgumentException("no purchasable item with id \"" + itemId + "\"");
			return item;
		}
	}

	public static class StoreInventory
	{
		public static int GetItemBalance(string itemId)
		{
			return SoomlaStore.Balance(itemId);
		}

		public static void BuyItem(string itemId)
		{
			SoomlaStore.Buy(itemId);
		}
	}
}
