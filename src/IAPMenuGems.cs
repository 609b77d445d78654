/*
 * Gem shop popup. Each buy method asks PlayerData for a currency pack and closes without waiting
 * for the result. Show starts the store service in the background, schedules the first-visit
 * tutorial after the show animation, fills in the store prices only when market items are
 * refreshed, and hides the ad texts for players who removed ads.
 */
using UnityEngine;
using Soomla;
using Soomla.Store;
using UnityEngine.UI;

public class IAPMenuGems : PopupMenu 
{
	public Text tinyPackPrice;
	public Text radPackPrice;
	public Text megaPackPrice;
	public Text superplusPackPrice;

	public Text[] adTexts;

	public void BuyTiny()
	{
		PlayerData.BuyCurrencyPack(CurrencyPack.TINY);
		Close();
	}
	
	public void BuyRad()
	{
		PlayerData.BuyCurrencyPack(CurrencyPack.RAD);
		Close();
	}
	
	public void BuyMega()
	{
		PlayerData.BuyCurrencyPack(CurrencyPack.MEGA);
		Close();
	}
	
	public void BuySuperplus()
	{
		PlayerData.BuyCurrencyPack(CurrencyPack.SUPERPLUS);
		Close();
	}

	public override void Hide ()
	{
		base.Hide();
	}

	public override void Show()
	{
		SoomlaStore.StartIabServiceInBg();
		base.Show();
        // setUseEstimatedTime counts real time, so the delay still elapses while the game is
        // paused.
        LeanTween.delayedCall(showTime, ()=> { TutorialSystem.BeginTutorial(TutorialSystem.Tutorial.FirstTimeDiamondShop, null); } ).setUseEstimatedTime(true);

		// Without refreshed market data, the price texts keep their previous content.
		if(PlayerData.MarketItemsRefreshed())
		{
			tinyPackPrice.text = PlayerData.GetMarketItem(CurrencyPack.TINY).MarketPriceAndCurrency;
			radPackPrice.text = PlayerData.GetMarketItem(CurrencyPack.RAD).MarketPriceAndCurrency;
			megaPackPrice.text = PlayerData.GetMarketItem(CurrencyPack.MEGA).MarketPriceAndCurrency;
			superplusPackPrice.text = PlayerData.GetMarketItem(CurrencyPack.SUPERPLUS).MarketPriceAndCurrency;
		}

		for(int i = 0; i < adTexts.Length; i++)
		{
			adTexts[i].enabled = !PlayerData.HasAdsRemoved();
		}

        AnalyticsManager.TrackMenu("IAP Gems");
	}
}
