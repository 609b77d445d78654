using UnityEngine;
using SimpleJSON;
using Soomla;
using Soomla.Store;
using GameSparks.Core;
using GameSparks.Api.Responses;

public partial class PlayerData : MonoBehaviour
{
	//
	//	SOOMLA/UNITY INTEGRATION
	//
	public class StoreAssets : IStoreAssets
	{
		/** These declarations save defining them in the IStoreAssets dialog. 
		 * Defined as static so that the will be addressable from outside without necessitating an instance. 
		 * Also as the benefit of being easily transferrable to another init-call.
		 * Could have referenced to all of them through IStoreAssets.GetXyzs() as well, but this is easier. */
		public static VirtualCurrency LIFE_CURRENCY = new VirtualCurrency(
            "Life", 
            "Lives used in the game", 
            "life"
        );
       
		/// <summary>
		/// The item ids "life", "gem" and "coin" are also the currency ids the packs below refer
		/// to.
		/// </summary>
		public static VirtualCurrency GEM_CURRENCY = new VirtualCurrency(
            "Gem", 
            "Gem currency",
            "gem"
        );
			
		public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency(
            "Coin", 
            "Coin currency",
            "coin"
        );

		/// <summary>
		/// Its 7 lives match MAX_LIFE_COUNT, and it costs 5 gems, which is the price
		/// TryBuyLifeWithGem takes by hand.
		/// </summary>
		public static VirtualCurrencyPack FULL_LIVES = new VirtualCurrencyPack(
            "Full Lives", // name
            "Gives full lives", // description
            "fullLives", // item id
            MAX_LIFE_COUNT, // number of currencies in the pack
            "life", // the currency associated with this pack
            new PurchaseWithVirtualItem (GEM_CURRENCY.ItemId, 5)
        );

		/// <summary>
		/// Each pack id is also its market product id. OnMarketItemsRefreshFinished matches
		/// ProductId against ItemId.
		/// </summary>
		public static VirtualCurrencyPack TINY_PACK = new VirtualCurrencyPack(
            "Tiny Pack", // name
            "40 diamonds", // description
            "tiny_pack", // item id
            40, // number of currencies in the pack
            "gem", // the currency associated with this pack                                                                               
            new PurchaseWithMarket ("tiny_pack", 0.99)
        );
        
		public static VirtualCurrencyPack RAD_PACK = new VirtualCurrencyPack(
            "Rad Pack", // name
            "100 diamonds", // description
            "rad_pack", // item id
            100, // number of currencies in the pack
            "gem", // the currency associated with this pack                                            
            new PurchaseWithMarket ("rad_pack", 1.99)
        );
		
		public static VirtualCurrencyPack MEGA_PACK = new VirtualCurrencyPack(
            "Mega Pack", // name
            "250 diamonds", // description
            "mega_pack", // item id
            250, // number of currencies in the pack
            "gem", // the currency associated with this pack                                                                              
            new PurchaseWithMarket ("mega_pack", 4.99)
        );
        
		public static VirtualCurrencyPack BRALAREL_PACK = new VirtualCurrencyPack(
            "Super+ Pack", // name
            "600 diamonds", // description
            "bralarel_pack", // item id
            600, // number of currencies in the pack
            "gem", // the currency associated with this pack                                                                                  
            new PurchaseWithMarket ("bralarel_pack", 9.99)
        );
        
		/// <summary>
		/// LifetimeVG is owned once and never used up. Refresh treats any non-zero balance as
		/// infinite lives.
		/// </summary>
		public static VirtualGood INFINITE_LIVES = new LifetimeVG (
            "Infinite Lives", // name
            "Infinite Lives", // description
            "infinite_lives", // item id
            new PurchaseWithVirtualItem (GEM_CURRENCY.ItemId, 200)
        );
        

		public int GetVersion () { 
			// Soomla compares this version to decide whether to reload stored assets, so raise it
			// when this catalogue changes.
			return 4;
		}
		public VirtualCurrency[] GetCurrencies() { 
			return new VirtualCurrency[]{ 
                LIFE_CURRENCY, GEM_CURRENCY, COIN_CURRENCY
            };
        }
		
		public VirtualCurrencyPack[] GetCurrencyPacks() {
			return new VirtualCurrencyPack[]{ 
                FULL_LIVES, TINY_PACK, RAD_PACK, MEGA_PACK, BRALAREL_PACK
            };
		}
		public VirtualGood[] GetGoods() { 
			return new VirtualGood[]{ 
				INFINITE_LIVES
            };
		}
		
		public VirtualCategory[] GetCategories() { return new VirtualCategory[0]; }
	}
}
