/*
 * Button handlers for restart, next level and pause. Time.timeScale is set back to 1 before
 * loading, since it persists across scene loads.
 */
using UnityEngine;

public class GameMenu : MonoBehaviour 
{
	public void RestartLevel()
	{
		Time.timeScale = 1;

		ApplicationManager.instance.ReloadLevel();
	}

	public void NextLevel()
	{
		Time.timeScale = 1;

		ApplicationManager.instance.LoadNextLevel();
	}

	public void OpenPausePanel()
	{
		MenuManager.instance.pauseMenu.Show();
	}

}
