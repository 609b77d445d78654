using UnityEngine;

/// <summary>
/// Root of the LevelEssentials scene (LevelManager, the ball and the level camera), loaded
/// additively by each level room and unloaded when going back to the map.
/// </summary>
public class LevelEssentials : MonoBehaviour
{
	const string SCENE_NAME = "LevelEssentials";

	static LevelEssentials instance;

	void Awake()
	{
		instance = this;
	}

	public static void LoadIfNotLoaded()
	{
		if(instance == null)
		{
			Application.LoadLevelAdditive(SCENE_NAME);
		}
	}

	/// <summary>
	/// The reference is cleared at once, since Destroy only takes effect at the end of the frame.
	/// </summary>
	public static void UnloadIfLoaded()
	{
		if(instance != null)
		{
			Destroy(instance.gameObject);
			instance = null;
		}
	}
}
