/*
 * Energy shop popup. Show closes at once for players with infinite lives. Otherwise it starts the
 * store service, hides the refill buttons at max lives, sets the header and schedules a tutorial
 * chosen by whether lives are zero. Refills come from a rewarded ad through AdsManager or from a
 * gem. Infinite lives go through the shared purchase popup, whose callback hides the button.
 */
using UnityEngine;
using Soomla;
using Soomla.Store;
using UnityEngine.UI;

public class IAPMenuLives : PopupMenu 
{
    public Text headerText;
    
    public GameObject infiniteLivesButton;
    public GameObject refillButtonGem;
    public GameObject refillButtonAd;
    public Image infiniteLivesImage;

    public void WatchAdButton()
    {
		// At max lives the tap does nothing; Show also hides this button in that state.
		if(PlayerData.HasMaxLives())
		{
			return;
		}

		// The menu closes immediately, and the life comes later from the ad callback only if the
		// video finishes.
		AdsManager.instance.ShowAdLife();
		CloseInstantly();
    }

    public void BuyLifeButton()
    {
		// On failure the gem shop opens and this menu stays open.
		if(!PlayerData.TryBuyLifeWithGem())
		{
			MenuManager.instance.menuGems.Open();
		}
		else
		{
			CloseInstantly();
		}
    }
	
	public void BuyInfiniteLives()
	{
		MenuManager.instance.normalPurchaseMenu.SetIAP(infiniteLivesImage.sprite, 
                                                       PlayerData.StoreAssets.INFINITE_LIVES,
                                                       () => 
		{
			infiniteLivesButton.SetActive(false);
		});
        MenuManager.instance.normalPurchaseMenu.Open();
	}

    public override void HideInstantly()
    {
        base.HideInstantly ();
    }

    public override void Hide ()
    {
        base.Hide();
    }

    public override void Show()
    {
		base.Show();
		
		// base.Show has already run, so the menu starts its show and is then closed.
		if(PlayerData.HasInfiniteLives())
		{
            infiniteLivesButton.SetActive(false);
			Close();
			return;
		}

		SoomlaStore.StartIabServiceInBg();

        refillButtonAd.SetActive(!PlayerData.HasMaxLives());
        refillButtonGem.SetActive(!PlayerData.HasMaxLives());
        if(PlayerData.GetLifeCount() == 0)
        {
            headerText.text = "Out of energy!";
        }
        else
        {
            headerText.text = "Get more energy";
        }

        if(PlayerData.GetLifeCount() == 0)
		{
			// Zero lives picks the out-of-energy tutorial; any other count picks the energy shop
			// one.
			LeanTween.delayedCall(showTime, ()=> { TutorialSystem.BeginTutorial(TutorialSystem.Tutorial.FirstTimeOutOfEnergy, null); } );
		}
		else
		{
			LeanTween.delayedCall(showTime, ()=> { TutorialSystem.BeginTutorial(TutorialSystem.Tutorial.FirstTimeEnergyShop, null); } );
		}

        AnalyticsManager.TrackMenu("IAP Lives");
    }
    
    public void OpenFacebook()
    {
        ApplicationManager.OpenFacebook();
    }
}
