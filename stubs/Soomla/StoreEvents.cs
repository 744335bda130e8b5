// Stand-in for the billing SDK's store events: the game subscribes to all of them; the stand-in
// raises those its store answers (initialised, market items, purchase started/cancelled and, for
// a test's completed purchase, purchased and balance changed).
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public static class StoreEvents
	{
		public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;
		public static event Action OnSoomlaStoreInitialized;
		public static event Action<List<MarketItem>> OnMarketItemsRefreshFinished;
		public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static event Action OnMarketItemsRefreshStarted;
		public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static event Action OnBillingSupported;

		// Subscribed to by the game but never raised: no refunds, restores, equipping, upgrades,
		// item-purchase start, missing billing or store errors happen in the stand-in.
#pragma warning disable CS0067
		public static event Action<PurchasableVirtualItem> OnMarketRefund;
		public static event Action OnRestoreTransactionsStarted;
		public static event Action<bool> OnRestoreTransactionsFinished;
		public static event Action<PurchasableVirtualItem> OnItemPurchaseStarted;
		public static event Action<EquippableVG> OnGoodEquipped;
		public static event Action<EquippableVG> OnGoodUnEquipped;
		public static event Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
		public static event Action OnBillingNotSupported;
		public static event Action<int> OnUnexpectedStoreError;
#pragma warning restore CS0067

		internal static void CurrencyBalanceChanged(VirtualCurrency currency, int balance, int amountAdded)
		{
			OnCurrencyBalanceChanged?.Invoke(currency, balance, amountAdded);
		}

		internal static void GoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
		{
			OnGoodBalanceChanged?.Invoke(good, balance, amountAdded);
		}

		internal static void SoomlaStoreInitialized()
		{
			OnSoomlaStoreInitialized?.Invoke();
		}

		internal static void MarketItemsRefreshStarted()
		{
			OnMarketItemsRefreshStarted?.Invoke();
		}

		internal static void MarketItemsRefreshFinished(List<MarketItem> items)
		{
			OnMarketItemsRefreshFinished?.Invoke(items);
		}

		internal static void MarketPurchaseStarted(PurchasableVirtualItem item)
		{
			OnMarketPurchaseStarted?.Invoke(item);
		}

		internal static void MarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
		{
			OnMarketPurchase?.Invoke(item, payload, extra);
		}

		internal static void MarketPurchaseCancelled(PurchasableVirtualItem item)
		{
			OnMarketPurchaseCancelled?.Invoke(item);
		}

		internal static void ItemPurchased(PurchasableVirtualItem item, string payload)
		{
			OnItemPurchased?.Invoke(item, payload);
		}

		internal static void BillingSupported()
		{
			OnBillingSupported?.Invoke();
		}
	}
}
