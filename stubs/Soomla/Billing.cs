// Stand-in for the platform billing service behind Soomla's market purchases (not a Soomla class).
// With no store to pay at, every purchase answers unpaid: OnMarketPurchaseStarted, then
// OnMarketPurchaseCancelled. Only a test sets AnswerPaid; then the purchase raises
// OnMarketPurchaseStarted, gives the item and raises OnMarketPurchase.
using System.Collections.Generic;

namespace Soomla.Store
{
	public static class Billing
	{
		/// <summary>Test hook: when true, market purchases answer paid. False by default.</summary>
		public static bool AnswerPaid;

		internal static void Purchase(PurchasableVirtualItem item, string payload)
		{
			if(StoreEvents.OnMarketPurchaseStarted != null)
				StoreEvents.OnMarketPurchaseStarted(item);

			if(AnswerPaid)
			{
				item.Give(1);
				if(StoreEvents.OnMarketPurchase != null)
					StoreEvents.OnMarketPurchase(item, payload, new Dictionary<string, string>());
			}
			else if(StoreEvents.OnMarketPurchaseCancelled != null)
			{
				StoreEvents.OnMarketPurchaseCancelled(item);
			}
		}
	}
}
