using UnityEngine;

/// <summary>
/// Root of the AlwaysLoaded scene (the managers, menus and player status). The scene is loaded
/// additively once and kept across every later load.
/// </summary>
public class AlwaysLoaded : MonoBehaviour
{
	const string SCENE_NAME = "AlwaysLoaded";

	static AlwaysLoaded instance;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static void LoadIfNotLoaded()
	{
		if(instance == null)
		{
			Application.LoadLevelAdditive(SCENE_NAME);
		}
	}
}
