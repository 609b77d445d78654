/*
 * Runs rewarded video ads and interstitial ads. Each rewarded video (for gems, lives or moves)
 * covers the screen with the loading screen, plays in one video zone, and grants its reward and
 * resets the interstitial timers only when the view finishes; the loading screen is hidden
 * whatever the result. Interstitials are gated by a call countdown and a time deadline, which both
 * live in fields set by ResetInterstitialTimers. Start sets the static instance, initializes the
 * video service, loads the first interstitial and sets the timers, so the other methods rely on
 * Start having run.
 */
using UnityEngine;
using System;
using Soomla.Store;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour 
{
	public static AdsManager instance;
	public bool showingAd;

	InterstitialAd interstitial;
	/// <summary>
	/// Continuation from the latest ShowInterstitial call; each call overwrites it, and the close
	/// handler runs whatever is stored when the ad closes.
	/// </summary>
	Action AfterInterstitial;

	int countToInterstitials;
	float nextInterstitialTime;

	public void ShowAdGems()
	{
		MenuManager.instance.loadingScreen.ShowInstantly();
		
		ShowOptions opt = new ShowOptions();
        opt.resultCallback = (ShowResult res) =>
		{
			// Skipped or failed views grant nothing, but they still reach the loading-screen hide
			// below.
			if(res == ShowResult.Finished)
			{
	            PlayerData.StoreAssets.GEM_CURRENCY.Give(2);
				MenuManager.instance.playerStatus.PlayGemSound();
	            ResetInterstitialTimers();
	            AnalyticsManager.TrackAdWatchedForGems();
			}
			
			MenuManager.instance.loadingScreen.HideInstantly();
		};
		
        Advertisement.Show("rewardedVideoZone", opt);
	}
	
	public void ShowAdLife()
	{
		MenuManager.instance.loadingScreen.ShowInstantly();
		
		ShowOptions opt = new ShowOptions();
        opt.resultCallback = (ShowResult res) =>
		{
			if(res == ShowResult.Finished)
			{
				PlayerData.OnAdWatchedForLives();
				ResetInterstitialTimers();
			}
			
			MenuManager.instance.loadingScreen.HideInstantly();
		};
		
        Advertisement.Show("rewardedVideoZone", opt);
	}

	public void ShowAdMoves(Action OnFinished)
	{
		MenuManager.instance.loadingScreen.ShowInstantly();
		
		ShowOptions opt = new ShowOptions();
		opt.resultCallback = (ShowResult res) =>
		{
			if(res == ShowResult.Finished)
			{
				PlayerData.OnAdWatchedForMoves();
				// The caller's continuation runs only for a finished view and is not called
				// otherwise.
				OnFinished();
				ResetInterstitialTimers();
			}

			MenuManager.instance.loadingScreen.HideInstantly();
		};
		
		Advertisement.Show("rewardedVideoZone", opt);
	}

	public void ResetInterstitialTimers()
	{
		// Since ShowInterstitial decrements before it checks, a reset to 4 makes the fourth call
		// due (3, 2, 1, 0); the deadline is 300 seconds of Time.time, so a reset at 100 makes an
		// ad due after 400.
		countToInterstitials = 4;
		nextInterstitialTime = Time.time + 5 * 60;
	}

	public void JustShowInterstitial()
	{
	}

	public string GetInterstitialAdUnitIDForCurrentPlatform()
	{
		return "ADMOB_INTERSTITIAL_AD_UNIT_ID";
	}

	public void ShowInterstitial(Action after)
	{
		// Players who removed ads get the continuation at once, and the counter is left untouched.
		if(PlayerData.HasAdsRemoved())
		{
			after();
			return;
		}

		AfterInterstitial = after;
		countToInterstitials--;
		// Once the counter reaches 0, an ad stays due until one is shown and resets it.
		if(countToInterstitials <= 0 || Time.time > nextInterstitialTime)
		{
			// If an ad is due but not loaded, the continuation runs now and the timers are not
			// reset, so the next call is due again.
			if(interstitial.IsLoaded()) 
			{
				interstitial.OnAdClosed += 
					(object sender, EventArgs args) => 
					{
						if(AfterInterstitial != null)
						{
							AfterInterstitial();
						}
						ResetInterstitialTimers();
						LoadNewInterstitial();
					};
				interstitial.Show();
			}
			else
			{
				if(AfterInterstitial != null)
				{
					AfterInterstitial();
				}
			}
		}
		else
		{
			if(AfterInterstitial != null)
			{
				AfterInterstitial();
			}
		}
	}

	private void InterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) 
	{
		Debug.Log("Interstitial failed to load: " + args.Message);
		// A failed load retries at once by building a new ad object and request.
		LoadNewInterstitial();
	}

	private void LoadNewInterstitial()
	{
		// The old ad is destroyed before it is replaced, loaded or not.
		if(interstitial != null)
		{
			interstitial.Destroy();
		}
		interstitial = new InterstitialAd(GetInterstitialAdUnitIDForCurrentPlatform());
		interstitial.OnAdFailedToLoad += InterstitialFailedToLoad;
		AdRequest request = new AdRequest.Builder()
			.Build();
		interstitial.LoadAd(request);
	}
	
	void Start()
	{
		instance = this;
		
		Advertisement.Initialize("UNITY_ADS_GAME_ID", false);
		
		LoadNewInterstitial();
		ResetInterstitialTimers();
	}
}
