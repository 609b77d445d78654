/*
 * Checks the life economy and the ad flows against the running game. It covers losing a life when
 * leaving or retrying a started level, regeneration against a stored deadline, refills and
 * infinite lives bought with gems, and rewarded and interstitial ads. The helpers press UI buttons
 * by name, set a life balance with a fresh ten-minute regeneration deadline, go through the pause
 * menu, and move game time forward in a single fixed step. Ad outcomes are set through static
 * fields such as Advertisement.TestResult and InterstitialAd.FailToLoad. Counts are read back from
 * PlayerData, the store balances and the interstitial counters.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>Lives (loss, regeneration, refills, infinite lives) and ads.</summary>
public class LivesAndAdsTests : GameTest
{
	static IAPMenuLives Lives { get { return MenuManager.instance.menuLives; } }
	static MenuManager Menus { get { return MenuManager.instance; } }

	/// <summary>
	/// Invokes the button's onClick listeners directly, without the pointer events a real tap would
	/// go through.
	/// </summary>
	static void Press(string name) { Get<Button>(name).onClick.Invoke(); }
	static void Press(GameObject go) { go.GetComponent<Button>().onClick.Invoke(); }
	/// <summary>Sets the lives with the next one 10 minutes away, as losing them would.</summary>
	static void SetLives(int n)
	{
		PlayerData.StoreAssets.LIFE_CURRENCY.ResetBalance(n);
		PlayerData.SetNextRegenTime(DateTime.Now.AddMinutes(10));
	}
	/// <summary>
	/// Opens the pause menu from the in-game HUD, then presses the named button on it, such as
	/// RetryButton or MainMenuButton.
	/// </summary>
	static void Pause(string button)
	{
		Press("InGameHUD.PauseButton");
		Press("PauseMenu." + button);
	}

	/// <summary>Lets game time jump in one frame (one fixed step), as a long wait would.</summary>
	static void Skip(float seconds)
	{
		// For Skip(300), a time scale of 18000 over a real 1/60 s advances game time by 300 s, and
		// a 300 s fixed step covers that in one physics step. Both settings go back to 1 and 0.02
		// afterwards.
		Time.timeScale = seconds * 60;
		Time.fixedDeltaTime = seconds;
		Wait(1 / 60f);
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
	}

	[Fact]
	public void LosesRefillsAndBuysInfiniteLives()
	{
		PlayerData.SetLastLevelUnlocked(2);
		ToMap();
		PlayLevel(0);
		// A drag starts the level, so leaving it from the pause menu costs a life. Six remain, and
		// the timer shows 09: because the next life is under ten minutes away.
		Drag(0, -300);
		Pause("MainMenuButton");
		Wait(3);
		Assert.Equal(6, PlayerData.GetLifeCount());
		Assert.Equal("6", Menus.socialHUD.livesText.text);
		Assert.StartsWith("09:", Menus.socialHUD.regenTimerText.text);

		Press("SocialHUD.LivesButton");
		Wait(1);
		Assert.True(Lives.IsShown());
		Assert.Equal("Get more energy", Lives.headerText.text);
		// The gem refill leaves 0 gems, brings lives up to 7 and closes the lives menu.
		Press(Lives.refillButtonGem);
		Assert.Equal(7, PlayerData.GetLifeCount());
		Assert.Equal(0, PlayerData.GetGemCount());
		Assert.False(Lives.IsShown());

		// With 201 gems, infinite lives costs 200 and leaves 1. Lives are at 7 here and the gem
		// refill button is hidden.
		PlayerData.StoreAssets.GEM_CURRENCY.Give(201);
		Press("SocialHUD.LivesButton");
		Wait(1);
		Assert.False(Lives.refillButtonGem.activeSelf);
		Press(Lives.infiniteLivesButton);
		Wait(1);
		Assert.True(Menus.normalPurchaseMenu.IsShown());
		Assert.Equal("Infinite Lives", Menus.normalPurchaseMenu.nameText.text);
		Press("NormalPurchaseMenu.BuyButton");
		Wait(1);
		Assert.True(PlayerData.HasInfiniteLives());
		Assert.Equal(1, PlayerData.GetGemCount());
		Assert.False(Lives.infiniteLivesButton.activeSelf);
		// The lives menu comes back under the purchase popup and closes itself.
		Assert.False(Lives.IsShown());
		NoErrors();
	}

	[Fact]
	public void LivesStopAtZero()
	{
		PlayerData.SetLastLevelUnlocked(2);
		ToMap();
		// With one life, the retry costs it. Leaving the second attempt would cost another, but
		// the count stops at 0.
		SetLives(1);
		PlayLevel(0);
		Drag(0, -300);
		Pause("RetryButton");
		Wait(7);
		Drag(0, -300);
		Pause("MainMenuButton");
		Wait(3);
		Assert.Equal(0, PlayerData.GetLifeCount());
		Assert.Equal("0", Menus.socialHUD.livesText.text);
	}

	[Fact]
	public void RegenerationFromOldDeadlineUpToMax()
	{
		ToMap();
		SetLives(3);
		// The deadline is 25 minutes ago, so regenerations fall at -25, -15 and -5 minutes. Three
		// lives become 6, and the next deadline is due + 30, five minutes ahead.
		DateTime due = DateTime.Now.AddMinutes(-25);
		PlayerData.SetNextRegenTime(due);
		Wait(0.1f);
		// Three deadlines passed: three lives, and the next is 10 minutes after the third.
		Assert.Equal(6, PlayerData.GetLifeCount());
		Assert.Equal(due.AddMinutes(30).ToString(), PlayerData.GetNextRegenTime().ToString());

		// A deadline an hour old would add six lives, but the count stops at 7. The time left then
		// reads zero and the HUD timer is blank.
		PlayerData.SetNextRegenTime(DateTime.Now.AddMinutes(-60));
		Wait(0.1f);
		Assert.Equal(7, PlayerData.GetLifeCount());
		Assert.Equal(TimeSpan.Zero, PlayerData.TimeToNextRegen());
		Assert.Equal("", Menus.socialHUD.regenTimerText.text);

		// Adding below the max may overshoot; the count is clamped back.
		SetLives(6);
		PlayerData.AddLives(3);
		Assert.Equal(7, PlayerData.GetLifeCount());
		Assert.Equal(7, PlayerData.StoreAssets.LIFE_CURRENCY.GetBalance());
		// At the maximum, a further AddLives also leaves the store balance at 7.
		PlayerData.AddLives(3);
		Assert.Equal(7, PlayerData.StoreAssets.LIFE_CURRENCY.GetBalance());
		NoErrors();
	}

	[Fact]
	public void GemRefillsNeedEnoughGems()
	{
		ToMap();
		SetLives(0);
		Press("SocialHUD.LivesButton");
		Wait(1);
		Assert.Equal("Out of energy!", Lives.headerText.text);
		// Taking one gem leaves 4, too few for a refill, so the gem shop opens and no life is
		// added.
		PlayerData.StoreAssets.GEM_CURRENCY.Take(1);
		Press(Lives.refillButtonGem);
		Wait(1);
		Assert.True(Menus.menuGems.IsShown());
		Assert.Equal(0, PlayerData.GetLifeCount());
		Assert.Equal(4, PlayerData.GetGemCount());
		NoErrors();
	}

	[Fact]
	public void InfiniteLivesWithTooFewGemsOpensGemShop()
	{
		ToMap();
		SetLives(2);
		Press("SocialHUD.LivesButton");
		Wait(1);
		// Five gems are too few: buying opens the gem shop, no loading screen stays up, nothing is
		// bought and no iapBought analytics event goes out. Closing the gem shop then returns to
		// the purchase popup.
		Press(Lives.infiniteLivesButton);
		Wait(1);
		Press("NormalPurchaseMenu.BuyButton");
		Wait(1);
		Assert.True(Menus.menuGems.IsShown());
		Assert.False(Menus.loadingScreenTransparent.IsShown());
		Assert.False(PlayerData.HasInfiniteLives());
		Assert.Equal(5, PlayerData.GetGemCount());
		Assert.True(Lives.infiniteLivesButton.activeSelf);
		Assert.DoesNotContain(UnityEngine.Analytics.Analytics.sentEvents, e => e.Key == "iapBought");

		Press("IAPMenuGems.CloseButton");
		Wait(1);
		Assert.True(Menus.normalPurchaseMenu.IsShown());
		NoErrors();
	}

	[Fact]
	public void RewardedAdsAndInterstitials()
	{
		ToMap();
		SetLives(4);
		Press("SocialHUD.GemsButton");
		Wait(1);
		// A finished rewarded ad takes gems from 5 to 7. The life ad then brings 4 lives to 7 and
		// closes the lives menu with no loading screen left.
		Press("IAPMenuGems.AdButton");
		Assert.Equal(7, PlayerData.GetGemCount());
		Press("IAPMenuGems.CloseButton");
		Wait(1);
		Press("SocialHUD.LivesButton");
		Wait(1);
		Press(Lives.refillButtonAd);
		Assert.Equal(7, PlayerData.GetLifeCount());
		Assert.False(Lives.IsShown());
		Assert.False(Menus.loadingScreen.IsShown());

		PlayLevel(0);
		// The moves ad adds 3 extra moves to the running level.
		Call("IAPMenuMoves", "WatchAdButton");
		Assert.Equal(3, LevelManager.instance.extraMoves);
		// Each finished ad pushed interstitials back: the fourth level load after it brings one.
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(0, InterstitialAd.ShownCount);
			Pause("RetryButton");
			Wait(1);
		}
		Assert.Equal(1, InterstitialAd.ShownCount);
		Assert.True(LevelManager.IsRunning());
		NoErrors();
	}

	[Fact]
	public void UnfinishedAdsGiveNothing()
	{
		ToMap();
		SetLives(4);
		// Every ad reports Skipped, so no gems, no life and no moves callback are given.
		Advertisement.TestResult = ShowResult.Skipped;
		bool moves = false;
		AdsManager.instance.ShowAdGems();
		AdsManager.instance.ShowAdLife();
		AdsManager.instance.ShowAdMoves(() => moves = true);
		Assert.Equal(5, PlayerData.GetGemCount());
		Assert.Equal(4, PlayerData.GetLifeCount());
		Assert.False(moves);
		Assert.False(Menus.loadingScreen.IsShown());
		NoErrors();
	}

	[Fact]
	public void InterstitialCountTimeAndFailedLoads()
	{
		Wait(3);
		int after = 0;
		// Every call passes a callback that counts calls. after reaches 16 after 3 + 1 + 4 + 1 + 7
		// calls and 19 after three more, so the callback runs on every call, shown or not.
		Action show = () => AdsManager.instance.ShowInterstitial(() => after++);
		for (int i = 0; i < 3; i++)
			show();
		Assert.Equal(0, InterstitialAd.ShownCount);
		// The fourth call shows an ad even though loads are now set to fail.
		InterstitialAd.FailToLoad = true;
		show();
		Assert.Equal(1, InterstitialAd.ShownCount);
		Wait(0.1f);

		// Each replaced ad is destroyed, shown or failed.
		Assert.Equal(1, InterstitialAd.LiveCount);

		// Due on the fourth call with nothing loaded: it stays due until one has loaded.
		for (int i = 0; i < 4; i++)
			show();
		InterstitialAd.FailToLoad = false;
		Wait(0.1f);
		show();
		Assert.Equal(2, InterstitialAd.ShownCount);
		// One of the next seven calls shows another ad, bringing the count to 3.
		for (int i = 0; i < 7; i++)
			show();
		Assert.Equal(3, InterstitialAd.ShownCount);
		Assert.Equal(16, after);

		// Five minutes of game time later, the next call shows an ad regardless of the count, and
		// the call after it does not.
		Skip(300);
		show();
		Assert.Equal(4, InterstitialAd.ShownCount);
		show();
		Assert.Equal(4, InterstitialAd.ShownCount);

		// With ads removed, no interstitial shows even after the time has passed, but the callback
		// still runs.
		PlayerData.SetHasAdsRemoved();
		Skip(300);
		show();
		Assert.Equal(4, InterstitialAd.ShownCount);
		Assert.Equal(19, after);
		NoErrors();
	}
}
