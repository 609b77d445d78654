/*
 * Keeps one shared instance that tracks the selected level, loads scenes behind a loading screen,
 * and stores a first-launch flag and a screenshot counter. Level loads go through LoadLevel(int),
 * which records the index, hides the HUDs, requests an interstitial and starts LoadingRoutine.
 * Once the scene is loaded, the routine's callback shows the in-game HUD. The static helpers reach
 * the component through instance, so Awake must run before they are called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ApplicationManager : MonoBehaviour {

	#region Structs n Enums

	#endregion

	#region Public Variables

	public static ApplicationManager instance;
	public LevelDatabase levelDatabase;
	public int currentLevelIndex, screenshotIndex;
	public bool tryingToLeaveForFacebook, leftAppForFacebook;
	public Coroutine facebookRoutine;

	#endregion

	#region Private Variables

	static bool firstTimeInApplication = false;

	int levelsBeforeInterstitial;
	float timeToNextInterstitial;

	#endregion

	#region Core Methods

	void Awake() {
		instance = this;
		// The flag defaults to true when the key is absent and is written back as 0 right away, so
		// only the first launch reports true.
		firstTimeInApplication = PlayerPrefs.GetInt("FirstTime", 1) == 1;
		screenshotIndex = PlayerPrefs.GetInt("screenshotIndex", 0);

		PlayerPrefs.SetInt("FirstTime", 0);
		PlayerPrefs.Save();
	}

	void OnDisable() {
		PlayerPrefs.SetInt("screenshotIndex", screenshotIndex);
		PlayerPrefs.Save();
	}

	void Update() {
		if (IsInMainMenu()) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				Application.Quit();
			}
		}
	}
	#endregion

	#region Shared Methods

	public static bool FirstTimeInApplication() {
		return firstTimeInApplication;
	}

	public static bool IsInMainMenu() {
		return Application.loadedLevelName.Equals("MainMenu");
	}

	#region Social

	public static void OpenFacebook() {
		instance.facebookRoutine = instance.StartCoroutine(OpenFacebookRoutine());
	}

	static IEnumerator OpenFacebookRoutine() {
		instance.tryingToLeaveForFacebook = true;

		Application.OpenURL("fb://page/0000000000000000");

		yield return new WaitForSeconds(1f);

		// If leftAppForFacebook is still false one second after the app link was tried, the web
		// page is opened as a fallback and the flag is set.
		if (!instance.leftAppForFacebook) {
			Application.OpenURL("https://www.facebook.com/examplestudio");
			instance.leftAppForFacebook = true;
		}
	}

	#endregion

	#region Level Stuff

	public string GetWorldName(int worldIndex) {
		return levelDatabase.tileDataSettings[worldIndex].name;
	}

	public string GetCurrentWorldName() {
		return levelDatabase.tileDataSettings[GetCurrentWorldIndex()].name;
	}

	public int GetCurrentWorldIndex() {
		return GetWorldIndex(currentLevelIndex);
	}

	public int GetWorldIndex(int forLevelIndex) {
		// Integer division groups level indices into blocks of 20, so level 45 falls in world 2.
		return forLevelIndex / 20;
	}

	public void DeselectLevel() {
		currentLevelIndex = -1;
	}

	public void SelectLevel(int index) {
		currentLevelIndex = index;
	}

	public void LoadNextLevel() {
		currentLevelIndex++;
		// Wraps past the last room; with 5 rooms, index 4 goes back to 0.
		currentLevelIndex %= levelDatabase.rooms.Length;
		ReloadLevel();
	}

	public void LoadSelectedLevel() {
		LoadLevel(currentLevelIndex);
	}

	public void LoadLevel(int levelIndex) {
		currentLevelIndex = levelIndex;
		LoadLevel(levelDatabase.rooms[levelIndex]);
		PlayerData.SetLastLevelPlayed(levelIndex);

		AnalyticsManager.TrackLevel(levelIndex);
	}

	public void ReloadLevel() {
		LoadLevel(currentLevelIndex);
	}

	void LoadLevel(string name) {
		// Keeps the screen awake while a level is played; LoadMainMenu puts back the system
		// setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		AlwaysLoaded.LoadIfNotLoaded();
		MenuManager.instance.inGameHUD.HideInstantly();
		MenuManager.instance.socialHUD.HideInstantly();
		MenuManager.instance.loadingScreen.ShowInstantly();

		AdsManager.instance.ShowInterstitial(() => { });

		StartCoroutine(LoadingRoutine(name, MenuManager.instance.inGameHUD.Show));
	}

	public void LoadMainMenu() {
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		MenuManager.instance.inGameHUD.HideInstantly();
		LevelEssentials.UnloadIfLoaded();
		AlwaysLoaded.LoadIfNotLoaded();

		StartCoroutine(LoadingRoutine("MainMenu", () => {
				MenuManager.instance.socialHUD.Show();
				MenuManager.instance.mapMenu.Show();
			}));
	}

	#endregion

	#endregion

	#region Async Methods
	#endregion

	#region Private Methods

	IEnumerator LoadingRoutine(string name, Action doAfter = null) {
		MenuManager.instance.loadingScreen.ShowInstantly();
		// Waits one frame so the loading screen is drawn before the player status is reset and the
		// scene load begins.
		yield return new WaitForEndOfFrame();
		MenuManager.instance.playerStatus.Reset();
		
		var async = Application.LoadLevelAsync(name);

		while (!async.isDone) {
			yield return new WaitForEndOfFrame();
		}
		MenuManager.instance.loadingScreen.HideInstantly();
		if (doAfter != null) {
			doAfter.Invoke();
		}
	}

	#endregion

	#region Editor Only
	#endregion
}
