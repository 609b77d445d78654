/*
 * Checks start-up, the level map and what sits around it: level buttons placed along the map's
 * spline, tap rules that either open the level menu or load a level, the daily diamond, ball
 * levels earned from coins, and logins unlocking buttons. Tests set PlayerData before ToMap or a
 * wait so the map is built from those values. They then tap and wait a number of seconds for
 * animations and scene loads before asserting.
 */
using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start, the level map, loading a level, the daily diamond and the ball level.</summary>
public class StartAndMapTests : ServerTest
{
	static LevelButton[] Buttons { get { return MainMenuManager.instance.levelButtonSpawner.levelButtons; } }
	/// <summary>
	/// A level button counts as unlocked when its tap collider is enabled.
	/// </summary>
	static bool Unlocked(LevelButton b) { return b.GetComponent<TapCollider>().tapCollider.enabled; }
	/// <summary>
	/// Used together with the z offset between the camera and the first button to check that the
	/// camera frames a chosen button at that same distance.
	/// </summary>
	static float CameraZ { get { return Find("MapCamera").transform.position.z; } }

	[Fact]
	public void StartsFirstLaunch()
	{
		// One frame shows the splash scene, and three seconds later the main menu is loaded with
		// the managers in place.
		Host.Frame();
		Assert.Equal("CompanySplash", Application.loadedLevelName);
		Wait(3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.NotNull(ApplicationManager.instance);
		Assert.NotNull(PlayerData.instance);
		Assert.NotNull(AdsManager.instance);
		Assert.True(MenuManager.instance.mainMenu.IsShown());
		Assert.True(MenuManager.instance.socialHUD.IsShown());
		// A first launch starts with 7 lives, 5 gems, tutorials on and an unclaimed diamond; a
		// single device authentication request completes the login code without logging in.
		Assert.Equal(7, PlayerData.GetLifeCount());
		Assert.Equal(5, PlayerData.GetGemCount());
		Assert.False(PlayerData.DailyDiamondCollected());
		Assert.True(TutorialSystem.AreTutorialsOn());
		Assert.Single(Requests("DeviceAuthenticationRequest"));
		Assert.True(PlayerData.LoginCodeDone());
		Assert.False(PlayerData.IsLoggedIn());
		NoErrors();
	}

	[Fact]
	public void MapOpensAndPlaysLevel()
	{
		PlayerData.SetLastLevelUnlocked(3);
		ToMap();
		Assert.Equal(24, Buttons.Length);
		// Buttons sit 6 units apart along the spline, so button 5 lies at distance 30.
		Assert.Equal(MainMenuManager.instance.levelButtonSpawner.spline.InterpolateByDistance(6 * 5), Buttons[5].transform.position);
		// With level 3 as the last unlocked, buttons 0 to 3 are unlocked and 4 onward are not.
		Assert.Equal(new[] { true, true, true, true, false, false }, Buttons.Take(6).Select(Unlocked));
		float offset = CameraZ - Buttons[0].transform.position.z;

		// The first tap opens the level menu with a one-based stage name (index 3 shows Stage 4),
		// lights the halo and moves the camera while keeping the offset; a second tap on the same
		// button loads the level.
		Tap("LevelButton3");
		Wait(2);
		Assert.True(MenuManager.instance.levelMenu.IsShown());
		Assert.Equal("Stage 4", MenuManager.instance.levelMenu.levelText.text);
		Assert.True(Buttons[3].selectedHalo.activeSelf);
		Assert.Equal(Buttons[3].transform.position.z + offset, CameraZ, 1);

		Tap("LevelButton3");
		Wait(1);
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.Equal(3, ApplicationManager.instance.currentLevelIndex);
		NoErrors();
	}

	[Fact]
	public void MapTapRules()
	{
		PlayerData.SetLastLevelUnlocked(5);
		ToMap();
		float offset = CameraZ - Buttons[0].transform.position.z;
		// Level 6 lies past the last unlocked level 5, so tapping it opens nothing.
		Tap("LevelButton6");
		Wait(1);
		Assert.False(MenuManager.instance.levelMenu.IsShown());
		// With the menu open, another level's tap only moves the camera and the halo.
		Tap("LevelButton1");
		Wait(1);
		// Tapping button 5 while level 1's menu is open leaves the current index at 1 and the menu
		// on Stage 2, and loads no scene.
		Tap("LevelButton5");
		Wait(2);
		Assert.Equal(1, ApplicationManager.instance.currentLevelIndex);
		Assert.Equal("Stage 2", MenuManager.instance.levelMenu.levelText.text);
		Assert.Equal(Buttons[5].transform.position.z + offset, CameraZ, 1);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		MenuManager.instance.levelMenu.CloseInstantly();

		// With no lives and the next regeneration an hour away, a tap opens the lives menu instead
		// of the level menu.
		PlayerData.SetNextRegenTime(DateTime.Now.AddHours(1));
		PlayerData.StoreAssets.LIFE_CURRENCY.ResetBalance(0);
		Tap("LevelButton2");
		Wait(1);
		Assert.True(MenuManager.instance.menuLives.IsShown());
		Assert.False(MenuManager.instance.levelMenu.IsShown());
		NoErrors();
	}

	[Fact]
	public void LoadsLevel()
	{
		PlayerData.SetLastLevelUnlocked(1);
		ToMap();
		Tap("LevelButton1");
		Wait(1);
		Tap("LevelButton1");
		// The second tap shows the loading screen and hides the map at once; half a second later
		// the level scene is running and no interstitial ad has been shown.
		Assert.True(MenuManager.instance.loadingScreen.IsShown());
		Assert.False(MenuManager.instance.mapMenu.IsShown());
		Wait(0.5f);
		LevelManager lm = LevelManager.instance;
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.False(MenuManager.instance.loadingScreen.IsShown());
		Assert.Equal(0, InterstitialAd.ShownCount);
		Assert.Equal(1, PlayerData.GetLastLevelPlayed());
		Assert.Same(MenuManager.instance.playerStatus, lm.playerStatus);
		Vector3 start = lm.level.GetPlayerStartPosition();
		// The player starts at the level's start position and the camera target at distance 0 on
		// the camera spline; six seconds later the target is the start position plus
		// beginningTargetOffset on z, and the in-game HUD is up.
		Assert.Equal(start, lm.player.transform.position);
		Assert.Equal(lm.level.cameraSpline.InterpolateByDistance(0), lm.panZoomCamera.GetTarget());
		Assert.Equal(4, lm.level.moveCount);
		Assert.True(LevelManager.IsRunning());
		Assert.False(lm.OutOfMoves());

		Wait(6);
		Assert.Equal(start + new Vector3(0, 0, lm.panZoomCamera.beginningTargetOffset), lm.panZoomCamera.GetTarget());
		Assert.True(MenuManager.instance.inGameHUD.IsShown());
		NoErrors();
	}

	[Fact]
	public void CollectsDailyDiamond()
	{
		ToMap();
		GameObject diamond = Find("DailyDiamond");
		// The push registration request is given an empty reply.
		Replies["PushRegistrationRequest"] = "";
		Tap("DailyDiamond");
		// It flies to where the HUD's gem icon stands on screen.
		Wait(0.4f);
		Vector2 icon = MenuManager.instance.menuCamera.WorldToScreenPoint(MenuManager.instance.socialHUD.gemImage.transform.position);
		// The check is made in screen space, within 100 pixels, because the diamond is seen by the
		// main camera and the gem icon by the menu camera.
		Assert.InRange(Vector2.Distance(icon, Camera.main.WorldToScreenPoint(diamond.transform.position)), 0f, 100f);
		Wait(0.6f);
		Assert.False(diamond.activeSelf);
		// Once the diamond lands it hides, the count reads 6, and the notification menu opens.
		Assert.Equal(6, PlayerData.GetGemCount());
		Assert.True(PlayerData.DailyDiamondCollected());
		Assert.True(MenuManager.instance.notificationMenu.IsShown());
		// Accepting in the notification menu records the choice and sends a push registration
		// carrying the push id.
		Call("NotificationMenu", "ReceiveNotifications");
		Assert.True(PlayerData.WantedToReceiveNotifications());
		Assert.Equal("reg:YOUR_GCM_SENDER_ID", Str(Requests("PushRegistrationRequest")[0], "pushId"));
		NoErrors();
	}

	[Fact]
	public void DiamondOnceADayAskedOnce()
	{
		// With notifications already refused, collecting the diamond neither asks again nor sends
		// a registration.
		PlayerData.SetReceiveNotifications(false);
		// A last level played beyond the map puts the diamond over its last button.
		PlayerData.SetLastLevelPlayed(30);
		ToMap();
		// Level 30 is past the 24 buttons, so the diamond uses button 23 and sits 4.5 units above
		// it.
		Assert.Equal(Buttons[23].transform.position + Vector3.up * 4.5f, Find("DailyDiamond").transform.position);
		Tap("DailyDiamond");
		Wait(1);
		Assert.Equal(6, PlayerData.GetGemCount());
		Assert.False(MenuManager.instance.notificationMenu.IsShown());
		// The next diamond falls due about a day later, so reloading the main menu leaves it out
		// until the stored time is set a minute in the past.
		Assert.InRange(PlayerData.GetNextDailyDiamondTime() - DateTime.Now, TimeSpan.FromHours(23.9), TimeSpan.FromHours(24));
		Assert.Empty(Requests("PushRegistrationRequest"));

		ApplicationManager.instance.LoadMainMenu();
		Wait(1);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Null(UnityEngine.Object.FindObjectOfType<DailyDiamond>());
		PlayerData.SetString("nextDailyDiamondTime", DateTime.Now.AddMinutes(-1).ToString());
		ApplicationManager.instance.LoadMainMenu();
		Wait(1);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<DailyDiamond>());
		NoErrors();
	}

	[Fact]
	public void DebugLevelUp()
	{
		ToMap();
		// The debug button gives 20 coins, exactly the first level-up: index 1, shown one-based as
		// Level 2, with power up by 10 to 110, magnet up by 1, and skin 1 unlocked.
		Get<Button>("MapMenu.DebugLevelUpButton").onClick.Invoke();
		Assert.Equal(20, PlayerData.GetCoinCount());
		Assert.Equal(1, PlayerData.GetBallLevelIndex());
		LevelUpMenu menu = MenuManager.instance.levelUpMenu;
		Assert.True(menu.IsShown());
		Assert.Equal("Level 2", menu.levelText.text);
		Assert.Equal("110 (+10)", menu.powerText.text);
		Assert.Equal("1 (+1)", menu.magnetText.text);
		Assert.Equal("2", MenuManager.instance.socialHUD.ballLevelText.text);
		Assert.True(PlayerData.IsSkinUnlocked(1));
		NoErrors();
	}

	[Fact]
	public void BallLevelFollowsCoins()
	{
		Wait(3);
		// 19 coins leave index 0 with 20 needed, so one more coin levels up; 61 more make 80,
		// which is index 2 with 30 of 50 gathered, so that level began at 50 coins.
		PlayerData.AddCoins(19);
		Assert.Equal(0, PlayerData.GetBallLevelIndex());
		Assert.Equal(20, PlayerData.GetCoinsToNextLevel());
		Assert.True(PlayerData.WillLevelUpWithCoinCount(1));
		Assert.False(PlayerData.IsSkinUnlocked(1));
		PlayerData.AddCoins(61);
		Assert.Equal(2, PlayerData.GetBallLevelIndex());
		Assert.Equal(50, PlayerData.GetCoinsToNextLevel());
		Assert.Equal(30, PlayerData.GetCoinsCollectedToNextLevel());
		Assert.Equal(5, PlayerData.GetSkinPrice(3));
		Assert.Equal(0, PlayerData.GetSkinPrice(1));
		// 1000 more coins reach the top index, 5, where nothing more is needed and no coin count
		// levels up; cachedCoins still holds the full 1080.
		PlayerData.AddCoins(1000);
		Assert.Equal(5, PlayerData.GetBallLevelIndex());
		Assert.True(PlayerData.IsMaxLevel());
		Assert.Equal(0, PlayerData.GetCoinsToNextLevel());
		Assert.False(PlayerData.WillLevelUpWithCoinCount(1000));
		Assert.Equal(80 + 1000, PlayerData.GetInt("cachedCoins"));
	}

	[Fact]
	public void NewWorldOnlyOnFirstCompletionOfLastLevel()
	{
		Wait(3);
		// Only a world's last level counts, and only while it is the newest one unlocked: 19
		// counts while 18 and 20 do not, and once level 20 is unlocked, 19 stops counting and 39
		// counts.
		Assert.True(PlayerData.IsNewWorldCompleted(19));
		Assert.False(PlayerData.IsNewWorldCompleted(18));
		Assert.False(PlayerData.IsNewWorldCompleted(20));
		PlayerData.SetLastLevelUnlocked(20);
		Assert.False(PlayerData.IsNewWorldCompleted(19));
		Assert.True(PlayerData.IsNewWorldCompleted(39));
	}

	/// <summary>The map's buttons, once left, are no longer unlocked by a login; the next map's are.</summary>
	[Fact]
	public void LoginAfterLeavingMapLeavesOldButtons()
	{
		ToMap();
		// Button 5's collider is kept across the scene change to show that a login during a level
		// leaves it disabled; after the main menu reloads, a login unlocks buttons up to the new
		// last level, 12.
		Collider old = Buttons[5].GetComponent<TapCollider>().tapCollider;
		ApplicationManager.instance.LoadLevel(0);
		Wait(0.5f);
		PlayerData.SetLastLevelUnlocked(10);
		Connect();
		Assert.False(old.enabled);

		ApplicationManager.instance.LoadMainMenu();
		Wait(1);
		PlayerData.SetLastLevelUnlocked(12);
		Connect();
		Assert.True(Unlocked(Buttons[12]));
		Assert.False(Unlocked(Buttons[13]));
		NoErrors();
	}
}
