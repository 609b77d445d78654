using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's status bar: lives with the time to the next one, coins, gems, ball level and
/// total score.
/// </summary>
public class SocialHUD : Menu
{
	public Text livesText;
	public Text regenTimerText;
	public Text coinsText;
	public Text gemsText;
	public Text ballLevelText;
	public Text totalScoreText;

	/// <summary>
	/// The gem icon, where the daily diamond flies to.
	/// </summary>
	public Image gemImage;

	public override void Show()
	{
		Refresh();
		SetTotalScore();
		base.Show();
	}

	/// <summary>
	/// Reads lives, coins, gems and ball level from PlayerData.
	/// </summary>
	public void Refresh()
	{
		livesText.text = PlayerData.GetLifeCount().ToString();
		coinsText.text = PlayerData.GetCoinCount().ToString();
		gemsText.text = PlayerData.GetGemCount().ToString();
		ballLevelText.text = (PlayerData.GetBallLevelIndex() + 1).ToString();
	}

	/// <summary>
	/// Asks PlayerData for the total score (the server's when logged in) and shows it when it comes.
	/// </summary>
	public void SetTotalScore()
	{
		PlayerData.GetTotalScore((long score) =>
		{
			totalScoreText.text = score.ToString();
		});
	}

	/// <summary>
	/// Counts down to the next life as mm:ss; empty at full lives.
	/// </summary>
	void Update()
	{
		if (PlayerData.HasMaxLives())
		{
			regenTimerText.text = string.Empty;
			return;
		}

		TimeSpan time = PlayerData.TimeToNextRegen();
		if (time.Ticks < 0)
			time = TimeSpan.Zero;

		regenTimerText.text = ((int)time.TotalMinutes).ToString("00") + ":" + time.Seconds.ToString("00");
	}
}
