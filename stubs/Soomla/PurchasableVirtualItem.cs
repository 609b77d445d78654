// Stand-in for Soomla's PurchasableVirtualItem: an item bought the way its PurchaseType says.
namespace Soomla.Store
{
	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType { get; private set; }

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			PurchaseType = purchaseType;
			purchaseType.AssociatedItem = this;
		}

		/// <summary>Buys one of this item; throws InsufficientFundsException when a virtual price
		/// cannot be paid.</summary>
		public void Buy(string payload)
		{
			PurchaseType.Buy(payload);
		}

		public bool CanAfford()
		{
			return PurchaseType.CanAfford();
		}
	}
}
