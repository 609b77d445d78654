using UnityEngine;
using System.Collections;

/// <summary>
/// Entry of the MainMenu scene: brings in the always-loaded scene and points the map camera.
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
	/// On the first visit, once the buttons are laid out, points the map camera at the last level
	/// played; on later visits the button spawner focuses the level just played.
	/// </summary>
	IEnumerator Start()
	{
		if (MenuManager.instance.mainMenu.alreadyShown)
			yield break;

		while (!levelButtonSpawner.IsInitialized())
			yield return null;

		mapCamera.SetTargetZ(levelButtonSpawner.GetLastLevelPlayedButtonPosition().z);
	}
}
