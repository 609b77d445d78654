// Stand-in for Soomla's PurchaseWithVirtualItem: paid with an amount of another store item (gems).
// The purchase raises OnItemPurchaseStarted, takes the price (or throws InsufficientFundsException,
// taking nothing), gives the item and raises OnItemPurchased.
namespace Soomla.Store
{
	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId { get; private set; }
		public int Amount { get; private set; }

		public PurchaseWithVirtualItem(string targetItemId, int amount)
		{
			TargetItemId = targetItemId;
			Amount = amount;
		}

		public override bool CanAfford()
		{
			return SoomlaStore.GetItem(TargetItemId).GetBalance() >= Amount;
		}

		public override void Buy(string payload)
		{
			if(StoreEvents.OnItemPurchaseStarted != null)
				StoreEvents.OnItemPurchaseStarted(AssociatedItem);

			if(!CanAfford())
				throw new InsufficientFundsException(TargetItemId);

			SoomlaStore.GetItem(TargetItemId).Take(Amount);
			AssociatedItem.Give(1);

			if(StoreEvents.OnItemPurchased != null)
				StoreEvents.OnItemPurchased(AssociatedItem, payload);
		}
	}
}
