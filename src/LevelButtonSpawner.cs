/*
 * Builds the level map once PlayerData exists. It places one button per room along a spline at
 * fixed spacing, unlocks buttons up to saved progress, points the camera and the daily diamond at
 * the relevant level, and registers login and logout callbacks. After a Facebook login it fetches
 * a progress leaderboard, places friend avatars on the level after each friend's progress, and
 * unlocks levels up to the player's own value. Logging out hides the avatars and allows another
 * fetch. OnDisable removes the callbacks added in Start.
 */
using UnityEngine;
using System.Collections;

public class LevelButtonSpawner : MonoBehaviour 
{
	public int debugDrawAmount = 50;
	public float levelButtonDistance = 2;
	public CurvySpline spline;
	public LevelDatabase levelDb;
	public LevelButton levelButtonPrefab;
	public LevelButton[] themeChangeLevelButtonPrefab;
	public FriendAvatar friendAvatarPrefab;
	public LevelButton[] levelButtons;
	public LevelButton lastSelectedLevelButton;

	private Vector3 _pulseDirection;
	private FriendAvatar[] _avatars;
	private bool _isInitialized;
	private bool _levelProgressInitialized;


	public bool IsInitialized ()
	{
		return _isInitialized;
	}

	public void UnlockAllLevels ()
	{
		foreach(var lvlBtn in levelButtons)
			lvlBtn.SetUnlocked();
	}

	public Vector3 GetLastLevelPlayedButtonPosition ()
	{
		if (levelButtons != null)
			return levelButtons[Mathf.Clamp(PlayerData.GetLastLevelPlayed(), 0, levelButtons.Length - 1)].transform.position;
		return Vector3.zero;
	}

	IEnumerator Start () 
	{
		// Waits frame by frame until PlayerData has an instance, then one more frame before
		// reading player data.
		while (PlayerData.instance == null)
			yield return new WaitForEndOfFrame();

		yield return new WaitForEndOfFrame();

		var prefabRot = levelButtonPrefab.transform.rotation;

		levelButtons = new LevelButton[levelDb.rooms.Length];

		int prevWorldIndex = -1;

		for (int i = 0; i < levelButtons.Length; i++)
		{
			// Button i sits levelButtonDistance times i along the spline, so with the default
			// spacing buttons are 2 units apart. This matches the gizmo spheres.
			var pos = spline.InterpolateByDistance(levelButtonDistance * i);
			int currentWorld = ApplicationManager.instance.GetWorldIndex(i);
			LevelButton newButton = null;

			// prevWorldIndex starts at -1. So the first button, and every button whose world
			// differs from the previous one, uses that world's theme-change prefab.
			if (prevWorldIndex != currentWorld)
			{
				newButton = (Instantiate(themeChangeLevelButtonPrefab[currentWorld].gameObject, pos, prefabRot) as GameObject).GetComponent<LevelButton>();
			}
			else
				newButton = (Instantiate(levelButtonPrefab.gameObject, pos, prefabRot) as GameObject).GetComponent<LevelButton>();

			prevWorldIndex = currentWorld;

			newButton.levelIndex = i % levelDb.rooms.Length;
			levelButtons[i] = newButton;
		}
		levelButtons[0].SetUnlocked();

		int progress = PlayerData.GetLastLevelUnlocked();
		progress = Mathf.Clamp(progress, 0, levelButtons.Length - 1);
		// The loop is inclusive: buttons 0 through the clamped last unlocked level are unlocked.
		for (int i = 0; i <= progress; i++)
			levelButtons[i].SetUnlocked();

		// A fixed pool of ten avatars caps how many friends appear on the map.
		_avatars = new FriendAvatar[10];
		for (int i = 0; i < _avatars.Length; i++)
		{
			_avatars[i] = (Instantiate(friendAvatarPrefab.gameObject) as GameObject).GetComponent<FriendAvatar>();
			_avatars[i].gameObject.SetActive(false);
		}

		int lastLevel = 0;

		// When returning to the map after the main menu was already shown, the camera focuses on
		// the current level. Otherwise the last level played is used, clamped to the button range.
		if (MenuManager.instance.mainMenu.alreadyShown)
		{
			lastLevel = ApplicationManager.instance.currentLevelIndex;
			float targetZ = levelButtons[lastLevel].transform.position.z;
			MainMenuManager.instance.mapCamera.SetTargetZ(targetZ);
		}
		else
			lastLevel = Mathf.Clamp(PlayerData.GetLastLevelPlayed(), 0, levelButtons.Length - 1);
		
		var dailyDiamond = FindObjectOfType<DailyDiamond>();
		if (dailyDiamond)
			dailyDiamond.transform.position = levelButtons[lastLevel].transform.position + Vector3.up * 4.5f;

		// Hooked once the buttons and avatars they touch exist.
		PlayerData.AddToAfterAllLogins(UnlockLevels);
		PlayerData.AddToAfterFacebookLogin(GetLevelProgressLeaderboards);
		PlayerData.AddToAfterFacebookLogout(DisableAvatars);
		_isInitialized = true;

			
		if (PlayerData.IsConnectedToFacebook())
			GetLevelProgressLeaderboards();

		if (ApplicationManager.FirstTimeInApplication())
			levelButtons[0].selectedHalo.SetActive(true);

	}

	void OnDisable ()
	{
		PlayerData.RemoveFromAfterAllLogins(UnlockLevels);
		PlayerData.RemoveFromAfterFacebookLogin(GetLevelProgressLeaderboards);
		PlayerData.RemoveFromAfterFacebookLogout(DisableAvatars);
	}

	void UnlockLevels ()
	{
		for (int i = 0; i <= Mathf.Min(levelButtons.Length - 1, PlayerData.GetLastLevelUnlocked()); i++)
			levelButtons[i].SetUnlocked();
	}

	private void GetLevelProgressLeaderboards ()
	{
		// The flag blocks repeat requests while one is pending or after one has finished. It is
		// cleared on a null leaderboard or on logout, so a later call can fetch again.
		if (_levelProgressInitialized || !ApplicationManager.IsInMainMenu())
			return;

		_levelProgressInitialized = true;
		PlayerData.GetProgressLeaderboard((Leaderboard leaderboard) => {
			if (leaderboard == null)
			{
				_levelProgressInitialized = false;
				return;
			}

			int counter = 0;
			foreach (var entry in leaderboard.entries)
			{
				if (counter >= _avatars.Length)
					break;
				
				_avatars[counter].gameObject.SetActive(true);
				_avatars[counter].SetName(entry.playerName);
				PlayerData.GetUserFacebookTexture(entry.facebookId, _avatars[counter].rawImage);

				// An entry value of 4 places the avatar on button 5, capped at the last button.
				int level = Mathf.Min((int)entry.value + 1, levelButtons.Length - 1);
				// The counter advances only when the button accepts the avatar. An avatar refused
				// by a full button is renamed and reused for the next entry.
				if (levelButtons[level].AddAvatar(_avatars[counter]))
					counter++;
			}

			long playerValue = 0;
			foreach (var entry in leaderboard.entries)
			{
				if (entry.facebookId == PlayerData.FacebookUserID())
					playerValue = (long)entry.value;
			}

			// The player's own value unlocks buttons 0 through value minus 1.
			for (int i = 0; i < playerValue && i < levelButtons.Length; i++)
				levelButtons[i].SetUnlocked();

		});
	}

	void DisableAvatars ()
	{
		for (int i = 0; i < _avatars.Length; i++)
			_avatars[i].gameObject.SetActive(false);
		_levelProgressInitialized = false;
	}

	void OnDrawGizmos ()
	{
		Gizmos.color = Color.blue;

		for (int i = 0; i < debugDrawAmount; i++)
		{
			Gizmos.DrawSphere(spline.InterpolateByDistance(levelButtonDistance * i), 2f);
		}
	}



}
