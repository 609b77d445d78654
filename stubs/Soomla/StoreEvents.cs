// Stand-in for Soomla's StoreEvents: the store's notifications, as static delegates the game adds
// its handlers to.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public static class StoreEvents
	{
		/// <summary>
		/// These fields start null in this stub, so each caller checks for null before raising one;
		/// Soomla starts each as an empty delegate.
		/// </summary>
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action<PurchasableVirtualItem> OnItemPurchaseStarted;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static Action<int> OnUnexpectedStoreError;
		public static Action<string> OnMarketItemsRefreshFailed;
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished;

		/// <summary>Test hook: drops every handler.</summary>
		public static void Reset()
		{
			OnCurrencyBalanceChanged = null;
			OnGoodBalanceChanged = null;
			OnMarketPurchaseStarted = null;
			OnMarketPurchase = null;
			OnMarketPurchaseCancelled = null;
			OnItemPurchaseStarted = null;
			OnItemPurchased = null;
			OnUnexpectedStoreError = null;
			OnMarketItemsRefreshFailed = null;
			OnMarketItemsRefreshFinished = null;
		}
	}
}
