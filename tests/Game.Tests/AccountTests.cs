using System;
using System.Collections.Generic;
using System.Text.Json;
using Facebook.Unity;
using GameSparks.Platforms;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Starts the game with a GameSparks server that answers from a table and keeps every request.</summary>
public abstract class ServerTest : GameTest
{
	/// <summary>Reply members by request class (no dot) or LogEvent key; a request not listed gets an error.</summary>
	protected readonly Dictionary<string, string> Replies = new Dictionary<string, string>();
	protected readonly List<JsonElement> Sent = new List<JsonElement>();

	protected ServerTest()
	{
		GameSparksWebSocket.Server = json =>
		{
			JsonElement r = JsonDocument.Parse(json).RootElement.Clone();
			Sent.Add(r);
			string body;
			if (!Replies.TryGetValue(Key(r), out body))
				body = "\"error\":{\"e\":\"down\"}";
			return "{\"requestId\":\"" + r.GetProperty("requestId").GetString() + "\"" + (body.Length > 0 ? "," + body : "") + "}";
		};
	}

	static string Key(JsonElement r)
	{
		JsonElement k;
		return r.TryGetProperty("eventKey", out k) ? k.GetString() : r.GetProperty("@class").GetString().Substring(1);
	}

	protected List<JsonElement> Requests(string key) { return Sent.FindAll(r => Key(r) == key); }

	protected static string Str(JsonElement r, string field) { return r.GetProperty(field).ToString(); }

	/// <summary>A "data" list of leaderboard rows (name, Facebook id or null, rank, value) with the value under field.</summary>
	protected static string Board(string field, params (string name, string fb, int rank, int value)[] rows)
	{
		List<string> items = new List<string>();
		foreach (var e in rows)
			items.Add("{\"userName\":\"" + e.name + "\",\"rank\":" + e.rank + ",\"" + field + "\":" + e.value
				+ ",\"externalIds\":{" + (e.fb == null ? "" : "\"FB\":\"" + e.fb + "\"") + "}}");
		return "\"data\":[" + string.Join(",", items) + "]";
	}

	/// <summary>Signs "Jane Doe" (id "me") in to Facebook and GameSparks (menu: by FBConnectMenu).</summary>
	protected void SignInFacebook(bool menu = false)
	{
		FB.TestUser = new AccessToken("token", "me");
		Replies["FacebookConnectRequest"] = "\"displayName\":\"Jane Doe\"";
		Connect(menu);
	}

	protected void Connect(bool menu = false)
	{
		if (menu)
			Get<Button>("FBConnectMenu.ConnectButton").onClick.Invoke();
		else
			PlayerData.ConnectToFacebook();
		Wait(0.1f);
	}
}

/// <summary>Device, Play Games and Facebook logins, the after-login sync, and the Facebook page, invite and pictures.</summary>
public class AccountTests : ServerTest
{
	[Fact]
	public void SignsInAndOut()
	{
		PlayGamesPlatform.TestUserId = "g1";
		Replies["GooglePlusConnectRequest"] = "";
		Replies["DeviceAuthenticationRequest"] = "";
		Wait(3);
		Assert.True(PlayerData.IsConnectedToPlatformSocial());
		Assert.True(PlayerData.ChoseToConnectPlatformSocial());
		Assert.True(PlayerData.IsLoggedIn());
		Assert.StartsWith("serverAuthCode-g1", Str(Requests("GooglePlusConnectRequest")[0], "code"));

		// The main menu's Facebook button asks first.
		Get<Button>("MainMenu.FacebookButton").onClick.Invoke();
		Assert.True(MenuManager.instance.fbConnectMenu.IsShown());
		SignInFacebook(true);
		Assert.False(MenuManager.instance.fbConnectMenu.IsShown());
		Assert.True(PlayerData.IsConnectedToFacebook());
		Assert.True(PlayerData.ChoseToConnectFacebook());
		Assert.Equal("Jane", PlayerData.PlayerName());
		Assert.Equal("me", PlayerData.FacebookUserID());
		Assert.Equal("token", Str(Requests("FacebookConnectRequest")[0], "accessToken"));

		Get<Button>("MainMenu.FacebookLogoutButton").onClick.Invoke();
		Assert.False(PlayerData.IsConnectedToFacebook());
		Assert.False(FB.IsLoggedIn);
		Assert.False(PlayerData.ChoseToConnectFacebook());
		Assert.Equal("", PlayerData.FacebookUserID());

		Get<Button>("MainMenu.PlayGamesLogoutButton").onClick.Invoke();
		Assert.False(PlayerData.IsConnectedToPlatformSocial());
		Assert.False(PlayerData.ChoseToConnectPlatformSocial());
		Assert.False(Social.localUser.authenticated);
		NoErrors();
	}

	[Fact]
	public void SyncAppliesServerState()
	{
		Wait(3);
		PlayerData.AddCoins(30);
		PlayerData.StoreAssets.GEM_CURRENCY.Give(20);
		Assert.True(PlayerData.TryToBuySkinWithGems(3));
		DateTime regen = DateTime.Now.AddMinutes(4);
		Replies["AccountDetailsRequest"] = "\"scriptData\":{\"lastLevelUnlocked\":5,\"skinsBought\":{\"array\":[5]},\"nextRegenTime\":\""
			+ regen + "\",\"livesOnLastLifeSpent\":2,\"hasAdsRemoved\":true}";
		Replies["coinsCollected"] = "\"scriptData\":{\"coins\":120}";
		Replies["gemsCollected"] = "\"scriptData\":{\"gems\":33}";
		SignInFacebook();

		// What was earned offline goes up with the login: 30 coins, 5 + 20 - 10 gems, the skin bought.
		Assert.Equal("30", Str(Requests("coinsCollected")[^1], "coins"));
		Assert.Equal("15", Str(Requests("gemsCollected")[^1], "gems"));
		JsonElement details = Requests("AccountDetailsRequest")[^1].GetProperty("scriptData");
		Assert.Equal(3, details.GetProperty("skinsBought").GetProperty("array")[0].GetProperty("skin").GetInt32());

		Assert.Equal(120, PlayerData.GetCoinCount());
		Assert.Equal(3, PlayerData.GetBallLevelIndex());
		Assert.Equal(33, PlayerData.GetGemCount());
		Assert.Equal(5, PlayerData.GetLastLevelUnlocked());
		Assert.True(PlayerData.IsSkinUnlocked(5));
		Assert.Equal(2, PlayerData.GetLifeCount());
		Assert.Equal(regen.ToString(), PlayerData.GetNextRegenTime().ToString());
		Assert.True(PlayerData.HasAdsRemoved());
		Assert.Equal(0, PlayerData.GetInt("cachedCoins"));
		Assert.Equal(0, PlayerData.GetInt("cachedGems"));
		Assert.Equal("", PlayerData.GetCachedBoughtSkinsJSON());
		Assert.Equal("120", MenuManager.instance.socialHUD.coinsText.text);

		// A failed sync caches what it carried; the next one takes the cache along.
		Replies.Remove("coinsCollected");
		Replies.Remove("gemsCollected");
		PlayerData.AddCoins(5);
		PlayerData.SyncGems(2);
		Wait(0.1f);
		Replies["coinsCollected"] = "\"scriptData\":{\"coins\":127}";
		Replies["gemsCollected"] = "\"scriptData\":{\"gems\":36}";
		PlayerData.AddCoins(2);
		PlayerData.SyncGems(1);
		Wait(0.1f);
		Assert.Equal("7", Str(Requests("coinsCollected")[^1], "coins"));
		Assert.Equal("3", Str(Requests("gemsCollected")[^1], "gems"));
		Assert.Equal(0, PlayerData.GetInt("cachedCoins") + PlayerData.GetInt("cachedGems"));
		NoErrors();
	}

	/// <summary>A later launch with both networks chosen: Facebook, then Play Games linked, no device login.</summary>
	[Fact]
	public void LaterLaunchUsesChosenNetworks()
	{
		PlayerPrefs.SetInt("FirstTime", 0);
		PlayerData.SetChoseToConnectFacebook(true);
		PlayerData.SetChoseToConnectPlatformSocial(true);
		PlayerData.SetString("nextDailyDiamondTime", DateTime.Now.AddHours(2).ToString());
		FB.TestUser = new AccessToken("token", "me");
		PlayGamesPlatform.TestUserId = "g1";
		Replies["FacebookConnectRequest"] = "\"displayName\":\"Jane\"";
		Replies["GooglePlusConnectRequest"] = "";
		Wait(3);
		Assert.True(PlayerData.IsConnectedToFacebook());
		Assert.True(PlayerData.IsConnectedToPlatformSocial());
		Assert.Empty(Requests("DeviceAuthenticationRequest"));
		Assert.Equal(0, PlayerData.GetGemCount());
		Assert.False(TutorialSystem.AreTutorialsOn());
		NoErrors();
	}

	/// <summary>The first launch's defaults come before the login (it waits for GameSparks), so the cloud's lives win.</summary>
	[Fact]
	public void FirstLaunchTakesCloudLives()
	{
		Replies["DeviceAuthenticationRequest"] = "";
		Replies["AccountDetailsRequest"] = "\"scriptData\":{\"nextRegenTime\":\"" + DateTime.Now.AddMinutes(4) + "\",\"livesOnLastLifeSpent\":2}";
		Replies["gemsCollected"] = "\"scriptData\":{\"gems\":33}";
		Wait(3);
		Assert.Equal(2, PlayerData.GetLifeCount());
		Assert.Equal(33, PlayerData.GetGemCount());
		Assert.Equal("5", Str(Requests("gemsCollected")[0], "gems"));
		NoErrors();
	}

	[Fact]
	public void FailedLoginsFallBack()
	{
		Wait(3);
		Assert.True(PlayerData.LoginCodeDone());
		Assert.False(PlayerData.IsLoggedIn());
		// Initialised: lives come back although no login succeeded.
		PlayerData.StoreAssets.LIFE_CURRENCY.ResetBalance(3);
		PlayerData.SetNextRegenTime(DateTime.Now.AddSeconds(-1));
		Wait(0.1f);
		Assert.Equal(4, PlayerData.GetLifeCount());

		// Facebook refused, then GameSparks refusing the Facebook token.
		Connect();
		Assert.False(PlayerData.IsConnectedToFacebook());
		Assert.False(MenuManager.instance.loginFailedMenu.IsShown());
		FB.TestUser = new AccessToken("token", "me");
		Connect();
		Assert.False(PlayerData.IsConnectedToFacebook());
		Assert.False(PlayerData.ChoseToConnectFacebook());
		Assert.True(MenuManager.instance.loginFailedMenu.IsShown());

		// Play Games signed in but not linked: a device login instead.
		PlayGamesPlatform.TestUserId = "g1";
		Replies["DeviceAuthenticationRequest"] = "";
		PlayerData.ConnectToPlatformSocial();
		Wait(0.1f);
		Assert.Single(Requests("GooglePlusConnectRequest"));
		Assert.Equal(2, Requests("DeviceAuthenticationRequest").Count);
		Assert.False(PlayerData.ChoseToConnectPlatformSocial());
		Assert.True(PlayerData.IsLoggedIn());
		NoErrors();
	}

	[Fact]
	public void FacebookPageInviteAndPictures()
	{
		ToMap();
		Get<Button>("MapMenu.InviteButton").onClick.Invoke();
		Get<Button>("MapMenu.FacebookPageButton").onClick.Invoke();
		Assert.Equal(new[] { "fb://page/0000000000000000" }, Application.openedURLs);
		Wait(1.1f);
		Assert.Equal("https://www.facebook.com/examplestudio", Application.openedURLs[1]);
		// Once the web page has been opened, later presses try the app only.
		Get<Button>("MapMenu.FacebookPageButton").onClick.Invoke();
		Wait(1.1f);
		Assert.Equal(3, Application.openedURLs.Count);

		// Not on Facebook (or no id): the default picture, at once.
		RawImage friend = new GameObject("Pic").AddComponent<RawImage>();
		RawImage none = new GameObject("Pic2").AddComponent<RawImage>();
		PlayerData.GetUserFacebookTexture("a", friend);
		PlayerData.GetUserFacebookTexture(null, none);
		Assert.Same(PlayerData.instance.defaultProfileTexture, friend.texture);
		Assert.Same(PlayerData.instance.defaultProfileTexture, none.texture);
		NoErrors();
	}
}
