// Stand-in for Soomla's SoomlaStore: registers the game's catalogue and answers market item
// refreshes from the catalogue's declared prices. As with the real store, the refresh answer arrives
// asynchronously (on the next frame), raising OnMarketItemsRefreshFinished.
using System.Collections.Generic;

namespace Soomla.Store
{
	public static class SoomlaStore
	{
		static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

		public static void Initialize(IStoreAssets storeAssets)
		{
			foreach(VirtualItem item in storeAssets.GetCurrencies())
				items[item.ItemId] = item;
			foreach(VirtualItem item in storeAssets.GetCurrencyPacks())
				items[item.ItemId] = item;
			foreach(VirtualItem item in storeAssets.GetGoods())
				items[item.ItemId] = item;

			RefreshMarketItemsDetails();
		}

		/// <summary>The billing stand-in needs no connection, so there is no service to keep running.</summary>
		public static void StartIabServiceInBg()
		{
		}

		public static void StopIabServiceInBg()
		{
		}

		public static void RefreshMarketItemsDetails()
		{
			List<MarketItem> marketItems = new List<MarketItem>();
			foreach(VirtualItem item in items.Values)
			{
				PurchasableVirtualItem purchasable = item as PurchasableVirtualItem;
				if(purchasable != null && purchasable.PurchaseType is PurchaseWithMarket)
					marketItems.Add(((PurchaseWithMarket)purchasable.PurchaseType).MarketItem);
			}

			Stubs.NextFrame.Run(() =>
			{
				if(StoreEvents.OnMarketItemsRefreshFinished != null)
					StoreEvents.OnMarketItemsRefreshFinished(marketItems);
			});
		}

		internal static VirtualItem GetItem(string itemId)
		{
			return items[itemId];
		}

		/// <summary>Test hook: forgets the catalogue, the stored values and balances, every
		/// StoreEvents handler, and sets billing back to unpaid.</summary>
		public static void Reset()
		{
			items.Clear();
			KeyValueStorage.Clear();
			StoreEvents.Reset();
			Billing.AnswerPaid = false;
		}
	}
}
