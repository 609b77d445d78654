// Stand-in for Soomla's VirtualCurrency: a currency (lives, gems, coins) with a balance.
namespace Soomla.Store
{
	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId)
			: base(name, description, itemId)
		{
		}

		protected override void BalanceChanged(int balance, int amountAdded)
		{
			if(StoreEvents.OnCurrencyBalanceChanged != null)
				StoreEvents.OnCurrencyBalanceChanged(this, balance, amountAdded);
		}
	}
}
