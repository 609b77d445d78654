// Stand-in for Soomla's VirtualItem: the base of every store item, with its balance kept in
// KeyValueStorage. Each balance change raises the matching StoreEvents event unless told not to.
namespace Soomla.Store
{
	public abstract class VirtualItem
	{
		public string Name { get; private set; }
		public string ItemId { get; private set; }

		protected VirtualItem(string name, string description, string itemId)
		{
			Name = name;
			ItemId = itemId;
		}

		string BalanceKey { get { return "soomla.balance." + ItemId; } }

		public virtual int GetBalance()
		{
			string value = KeyValueStorage.GetValue(BalanceKey);
			return value == null ? 0 : int.Parse(value);
		}

		public virtual void Give(int amount)
		{
			SetBalance(GetBalance() + amount, amount, true);
		}

		public virtual void Take(int amount)
		{
			ResetBalance(System.Math.Max(GetBalance() - amount, 0));
		}

		public void ResetBalance(int balance, bool notify = true)
		{
			SetBalance(balance, balance - GetBalance(), notify);
		}

		void SetBalance(int balance, int amountAdded, bool notify)
		{
			KeyValueStorage.SetValue(BalanceKey, balance.ToString());
			if(notify)
				BalanceChanged(balance, amountAdded);
		}

		/// <summary>Raises the StoreEvents event for this kind of item.</summary>
		protected virtual void BalanceChanged(int balance, int amountAdded)
		{
		}
	}
}
