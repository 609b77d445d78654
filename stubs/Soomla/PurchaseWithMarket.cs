// Stand-in for Soomla's PurchaseWithMarket: paid with real money through the platform's billing,
// here the Billing stand-in.
namespace Soomla.Store
{
	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem { get; private set; }

		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem(productId, price);
		}

		/// <summary>Real money is not checked before the market asks.</summary>
		public override bool CanAfford()
		{
			return true;
		}

		public override void Buy(string payload)
		{
			Billing.Purchase(AssociatedItem, payload);
		}
	}
}
