// Stand-in for Soomla's PurchaseType: how an item is paid for (a virtual price or the market).
namespace Soomla.Store
{
	public abstract class PurchaseType
	{
		/// <summary>The item this purchase type belongs to, set by the item.</summary>
		public PurchasableVirtualItem AssociatedItem { get; internal set; }

		public abstract void Buy(string payload);

		public abstract bool CanAfford();
	}
}
