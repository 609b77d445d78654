/*
 * Shows the summed leaderboard on a set of level boards. If the player is logged in at Start, the
 * boards load at once. Otherwise they show a connect state and subscribe to the login and logout
 * callbacks, which OnDisable removes.
 */
using UnityEngine;

public class BillboardLeaderboard : MonoBehaviour 
{
	public LevelLeaderboard[] levelLeaderboards;

	void Start()
	{
		if(PlayerData.IsLoggedIn())
		{
			foreach(LevelLeaderboard ll in levelLeaderboards)
			{
				ll.SetToLoadingState();
			}
			SetLeaderboard();
		}
		else
		{
			foreach(LevelLeaderboard ll in levelLeaderboards)
			{
                ll.SetToConnectState();
			}
			// Subscriptions are made only on this path, but OnDisable removes them in both cases.
			PlayerData.AddToAfterFacebookLogin(SetLeaderboard);
			PlayerData.AddToAfterFacebookLogout(HideLeaderboards);
		}
	}

	void OnDisable()
	{
		PlayerData.RemoveFromAfterFacebookLogin(SetLeaderboard);
		PlayerData.RemoveFromAfterFacebookLogout(HideLeaderboards);
	}

	void SetLeaderboard()
	{
		foreach(LevelLeaderboard ll in levelLeaderboards)
		{
            ll.SetToLoadingState();
		}

		// Every board gets the same leaderboard object when the asynchronous fetch returns.
		PlayerData.GetSumLeaderboard((Leaderboard lb)=> 
		{
			foreach(LevelLeaderboard ll in levelLeaderboards)
			{
				ll.SetLeaderboard(lb);
			}
		});
	}
	
	void HideLeaderboards()
	{
		foreach(LevelLeaderboard ll in levelLeaderboards)
		{
			ll.SetToConnectState();
		}
	}
}
