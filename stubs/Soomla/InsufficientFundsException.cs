// Stand-in for Soomla's InsufficientFundsException: thrown when a virtual price cannot be paid.
using System;

namespace Soomla.Store
{
	public class InsufficientFundsException : Exception
	{
		public InsufficientFundsException(string itemId)
			: base("Not enough " + itemId + " to pay.")
		{
		}
	}
}
