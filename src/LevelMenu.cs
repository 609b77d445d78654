using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup for the level selected on the map: its stage number and best score, and Play.
/// </summary>
public class LevelMenu : PopupMenu
{
	public Text levelText;
	public Text scoreText;

	public override void Show()
	{
		int levelIndex = ApplicationManager.instance.currentLevelIndex;

		levelText.text = "Stage " + (levelIndex + 1);
		scoreText.text = PlayerData.GetLevelScoreFromDevice(levelIndex).ToString();

		base.Show();
	}

	/// <summary>
	/// Starts the selected level. The map menu is hidden here; LoadMainMenu shows it again.
	/// </summary>
	public void Play()
	{
		CloseInstantly();
		MenuManager.instance.mapMenu.HideInstantly();
		ApplicationManager.instance.LoadSelectedLevel();
	}
}
