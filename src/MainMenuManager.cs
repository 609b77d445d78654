using UnityEngine;
using System.Collections;

/// <summary>
/// Entry of the MainMenu scene: brings in the always-loaded scene and shows the menus.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
	public static MainMenuManager instance;
	public MapCamera mapCamera;
	public LevelButtonSpawner levelButtonSpawner;

	void Awake()
	{
		instance = this;
		AlwaysLoaded.LoadIfNotLoaded();
	}

	/// <summary>
	/// The social HUD shows over the map's menus. The first visit shows the main menu and, once the
	/// buttons are laid out, points the map camera at the last level played. Later visits show the
	/// map menu; the button spawner then focuses the level just played.
	/// </summary>
	IEnumerator Start()
	{
		while (MenuManager.instance == null)
			yield return null;

		MenuManager.instance.socialHUD.Show();
		if (MenuManager.instance.mainMenu.alreadyShown)
		{
			MenuManager.instance.mapMenu.Show();
			yield break;
		}

		MenuManager.instance.mainMenu.Show();

		while (!levelButtonSpawner.IsInitialized())
			yield return null;

		mapCamera.SetTargetZ(levelButtonSpawner.GetLastLevelPlayedButtonPosition().z);
	}
}
