using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when the ball reaches a new level: the new level and what it gained. Its button closes it
/// with Hide.
/// </summary>
public class LevelUpMenu : Menu
{
	public Text levelText;
	public Text powerText;
	public Text magnetText;

	/// <summary>
	/// Fills the texts for the given ball level: each value and its gain over the level before.
	/// </summary>
	public void SetDataFromLevel(int level)
	{
		PlayerData.LevelUpData data = PlayerData.GetLevelUpData(level);
		PlayerData.LevelUpData gain = PlayerData.GetLevelUpDataDifference(level, level - 1);

		levelText.text = "Level " + (level + 1);
		powerText.text = data.maxReleaseForce.ToString("0.#") + " (+" + gain.maxReleaseForce.ToString("0.#") + ")";
		magnetText.text = data.coinMagnetismRange.ToString("0.#") + " (+" + gain.coinMagnetismRange.ToString("0.#") + ")";
	}
}
