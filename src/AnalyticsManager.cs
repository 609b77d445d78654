/*
 * Reports menus opened, levels started, items bought and ads watched as Unity Analytics custom
 * events, each with a small name-to-value dictionary. The three ad methods share one event.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;
using Soomla.Store;

/// <summary>
/// Sends the game's events to Unity Analytics.
/// </summary>
public static class AnalyticsManager
{
	public static void TrackMenu(string menu)
	{
		Analytics.CustomEvent("menuOpened", new Dictionary<string, object> { { "menu", menu } });
	}

	public static void TrackLevel(int levelIndex)
	{
		Analytics.CustomEvent("levelStarted", new Dictionary<string, object> { { "level", levelIndex } });
	}

	public static void TrackIAPBought(PurchasableVirtualItem item)
	{
		Analytics.CustomEvent("iapBought", new Dictionary<string, object> { { "itemId", item.ItemId }, { "name", item.Name } });
	}

	public static void TrackAdWatchedForGems()
	{
		TrackAdWatched("gems");
	}

	public static void TrackAdWatchedForEnergy()
	{
		TrackAdWatched("energy");
	}

	public static void TrackAdWatchedForMoves()
	{
		TrackAdWatched("moves");
	}

	/// <summary>
	/// Ad views for all three rewards go to one adWatched event, told apart by the reward string.
	/// </summary>
	static void TrackAdWatched(string reward)
	{
		Analytics.CustomEvent("adWatched", new Dictionary<string, object> { { "reward", reward } });
	}
}
