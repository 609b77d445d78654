// Stand-in for Soomla's StoreInventory: queries on the catalogue's items by item id.
namespace Soomla.Store
{
	public static class StoreInventory
	{
		public static bool CanAfford(string itemId)
		{
			return ((PurchasableVirtualItem)SoomlaStore.GetItem(itemId)).CanAfford();
		}
	}
}
