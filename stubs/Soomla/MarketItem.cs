// Stand-in for Soomla's MarketItem: a product of the platform's store with its price. The details
// come from the catalogue's declared prices, in US dollars.
using System.Globalization;

namespace Soomla.Store
{
	public class MarketItem
	{
		public string ProductId { get; private set; }
		public double Price { get; private set; }

		public MarketItem(string productId, double price)
		{
			ProductId = productId;
			Price = price;
		}

		/// <summary>The price as the store shows it, e.g. "$0.99".</summary>
		public string MarketPriceAndCurrency
		{
			get { return "$" + Price.ToString("0.00", CultureInfo.InvariantCulture); }
		}
	}
}
