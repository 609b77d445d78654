/*
 * Grants exactly the coins needed for the next ball level, unlocks that level's skin button and
 * shows the level-up menu.
 */
using UnityEngine;

public class DEBUGMenu : MonoBehaviour 
{
	public void LevelUp()
	{
		PlayerData.AddCoins(PlayerData.GetCoinsToNextLevel());
		MenuManager.instance.menuSkins.SetButtonUnlocked(PlayerData.GetBallLevelIndex());
		MenuManager.instance.levelUpMenu.SetDataFromLevel(PlayerData.GetBallLevelIndex());
		MenuManager.instance.levelUpMenu.Show();
	}
}
