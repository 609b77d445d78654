// Stand-in for Soomla's VirtualGood: a purchasable good with a balance.
namespace Soomla.Store
{
	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}

		protected override void BalanceChanged(int balance, int amountAdded)
		{
			if(StoreEvents.OnGoodBalanceChanged != null)
				StoreEvents.OnGoodBalanceChanged(this, balance, amountAdded);
		}
	}
}
