// Stand-in for Soomla's IStoreAssets: the catalogue the game declares and hands to SoomlaStore.
namespace Soomla.Store
{
	public interface IStoreAssets
	{
		VirtualCurrency[] GetCurrencies();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualGood[] GetGoods();
	}
}
