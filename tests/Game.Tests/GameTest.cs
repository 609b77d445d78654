using System.Linq;
using Example;
using Facebook.Unity;
using GameSparks.Core;
using GooglePlayGames;
using GoogleMobileAds.Api;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, on fresh stand-ins, and drives it as the host would.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		SoomlaStore.Reset();
		FB.Reset();
		PlayGamesPlatform.Reset();
		GS.Reset();
		Analytics.sentEvents.Clear();
		Advertisement.TestResult = ShowResult.Finished;
		InterstitialAd.FailToLoad = false;
		InterstitialAd.ShownCount = 0;
		InterstitialAd.LiveCount = 0;
		Program.Boot();
	}

	protected static void Wait(float seconds) { Host.Step(seconds); }
	protected static GameObject Find(string name) { return Program.Find(name); }
	protected static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }
	protected static void Call(string name, string method, string arg = null) { Program.Call(Find(name), method, arg); }
	protected static void Send(string name, string message, string other = null)
	{
		Program.Send(Find(name), message, other == null ? null : Find(name == other ? name : other));
	}

	/// <summary>A tap as Unity's input sends it to a collider.</summary>
	protected static void Tap(string name)
	{
		Send(name, "OnMouseDown");
		Send(name, "OnMouseUp");
		Send(name, "OnMouseUpAsButton");
	}

	/// <summary>From the start to the level map with the HUD, as the main menu's Play button does.</summary>
	protected static void ToMap()
	{
		Wait(3);
		Call("MainMenu", "Hide");
		Call("MapMenu", "Show");
		Call("SocialHUD", "Show");
		Wait(1);
	}

	/// <summary>Taps a level's button twice (menu, then play) and waits for the camera's round trip.</summary>
	protected static void PlayLevel(int index)
	{
		Tap("LevelButton" + index);
		Wait(1);
		Tap("LevelButton" + index);
		Wait(6);
	}

	/// <summary>Drags from the ball's screen position by (dx, dy) pixels and releases.</summary>
	protected static void Drag(float dx, float dy)
	{
		Vector3 ball = Camera.main.WorldToScreenPoint(LevelManager.instance.player.transform.position);
		Input.SetMouse(ball, true);
		Send("PlayerTap", "OnMouseDown");
		Wait(0.2f);
		Input.SetMouse(ball + new Vector3(dx, dy, 0), true);
		Wait(0.2f);
		Input.SetMouse(ball + new Vector3(dx, dy, 0), false);
		Send("PlayerTap", "OnMouseUp");
	}

	protected static void NoErrors()
	{
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
	}
}
