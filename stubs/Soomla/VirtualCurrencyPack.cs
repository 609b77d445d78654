// Stand-in for Soomla's VirtualCurrencyPack: a bundle of a currency. Giving a pack gives its amount
// of that currency; the pack itself keeps no balance.
namespace Soomla.Store
{
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount { get; private set; }
		public string CurrencyItemId { get; private set; }

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount,
			string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}

		public override void Give(int amount)
		{
			SoomlaStore.GetItem(CurrencyItemId).Give(amount * CurrencyAmount);
		}

		public override void Take(int amount)
		{
			SoomlaStore.GetItem(CurrencyItemId).Take(amount * CurrencyAmount);
		}
	}
}
