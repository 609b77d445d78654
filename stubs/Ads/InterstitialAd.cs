// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): InterstitialAd, AdRequest and
// AdFailedToLoadEventArgs. No ad is fetched or shown: an interstitial is loaded as soon as LoadAd is
// called and closes as soon as it is shown. A test may set FailToLoad; the failure then arrives
// asynchronously (next frame), as a network answer would.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class InterstitialAd
	{
		/// <summary>Test hook: when true, every LoadAd fails.</summary>
		public static bool FailToLoad;
		/// <summary>Test hook: how many interstitials have been shown.</summary>
		public static int ShownCount;
		/// <summary>Test hook: how many interstitials have been made and not destroyed.</summary>
		public static int LiveCount;

		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		bool loaded;

		public InterstitialAd(string adUnitId)
		{
			LiveCount++;
		}

		public void LoadAd(AdRequest request)
		{
			if(!FailToLoad)
			{
				loaded = true;
				return;
			}
			Stubs.NextFrame.Run(() =>
			{
				if(OnAdFailedToLoad != null)
					OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
			});
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if(!loaded)
				return;
			loaded = false;
			ShownCount++;
			if(OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
			LiveCount--;
		}
	}
}
