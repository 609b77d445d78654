/*
 * Drives the end-of-level screen. A Show method fills a Stats snapshot in InitMenu, starts the
 * SetStats coroutine that counts the numbers up with sound, and requests the leaderboard.
 * FinishEndRoutine writes the final numbers and posts the result. It runs either at the end of
 * SetStats or early when a button cuts the animation short. Level-up completion first shows the
 * level-up menu, waits for it to close, then opens this screen.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelEndMenu : Menu
{

	/// <summary>
	/// Snapshot of one level result, taken in InitMenu and read by the animation, the final display
	/// and the result posting.
	/// </summary>
	private struct Stats
	{
		public bool failed;
		public int levelIndex;
		public int oldScore;
		public int finalScore;
		public int moveBonus;
		public int coinsCollected;
		public int coinsTotal;
		public int movesLeft;
		public int superModeCoins;
	}

	public Image curtain;
	public Image failedImage;
	public Image completedImage;
	public Image superModeImage;
	public Text levelText;
		
	public Text scoreText;
	public Text movesText;
	public Text coinsCollectedText;
	public Text coinsTotalText;
	public Text superModeText;
	public float setStatsTime = 3.0f;

	public Button retryButton;
	public TweenMaterialColor retryButtonHighlight;
	public Button nextButton;
	public TweenMaterialColor nextButtonHighlight;
	public LevelLeaderboard levelLeaderboard;
	public AudioClip scoreRollSound;
	public AudioClip failedSound;
	public AudioClip completedSound;

	/// <summary>
	/// These flags track whether the count-up has begun and whether final values were written and
	/// posted. Buttons check endRoutineFinished to decide whether to finish early.
	/// </summary>
	public bool endRoutineStarted = false;
	public bool endRoutineFinished = false;
	public bool levelActionPressed = false;

	public LevelUpMenu levelUpMenu;
	Stats currentStats;

	AudioSource _audio;
	
	public void ShowFailed(int finalScore, int moveBonus, int coinsCollected, int coinsTotal, int movesLeft)
	{
		InitMenu(true, finalScore, moveBonus, coinsCollected, coinsTotal, movesLeft);
		Show ();
	}

	private void PostCoins(int coinsCollected)
	{
		PlayerData.AddCoins(coinsCollected);
	}

	/// <summary>
	/// Resets the end-routine flags and records the stats. oldScore is read from the device before
	/// any new score is posted, so the leaderboard can compare against the previous best. Coins are
	/// credited here only on success, before any animation runs.
	/// </summary>
	void InitMenu(bool failed, int finalScore, int moveBonus, int coinsCollected, int coinsTotal, int movesLeft)
	{
		endRoutineStarted = false;
		endRoutineFinished = false;

		currentStats.failed = failed;
		currentStats.levelIndex = ApplicationManager.instance.currentLevelIndex;
		currentStats.oldScore = PlayerData.GetLevelScoreFromDevice(currentStats.levelIndex);
		currentStats.finalScore = finalScore;
		currentStats.moveBonus = moveBonus;
		currentStats.coinsCollected = coinsCollected;
		currentStats.coinsTotal = coinsTotal;
		currentStats.movesLeft = movesLeft;
		currentStats.superModeCoins = LevelManager.instance.playerStatus.superModeCollectiblesCollected;

		if(!failed)
		{
			PostCoins(currentStats.coinsCollected);
		}

		MenuManager.instance.inGameHUD.Hide();
		MenuManager.instance.socialHUD.Show();

		if(failed)
		{
			_audio.clip = failedSound;
		}
		else
		{
			_audio.clip = completedSound;
		}

		levelLeaderboard.HideLeaderboard();
		// Delays the leaderboard's new-score animation until after the fade-in, the count-up time
		// and the result clip. For example, showTime 0.5, setStatsTime 3 and a 1.5 s clip give 5
		// s. It needs _audio.clip already set above.
		float lbNewEntryWaitTime = showTime + setStatsTime + _audio.clip.length;
		PlayerData.GetLevelLeaderboard(currentStats.levelIndex, delegate(Leaderboard leaderboard) {
			if (leaderboard != null)
			{
				levelLeaderboard.SetLevelLeaderboard(leaderboard, currentStats.levelIndex);
				LeanTween.delayedCall(lbNewEntryWaitTime, delegate() {
					levelLeaderboard.SetAndAnimateNewLevelScoreIfHigher(finalScore + moveBonus, currentStats.oldScore);
					MenuManager.instance.socialHUD.SetTotalScore();
				});
			}
			else
			{
				// With no leaderboard returned, a one-entry local board is built from the device
				// score so the same animation path still runs.
				Leaderboard offlineLeaderboard = new Leaderboard();
				offlineLeaderboard.entries = new List<Leaderboard.Entry>(1);
				Leaderboard.Entry entry = new Leaderboard.Entry("You", string.Empty, 1, PlayerData.GetLevelScoreFromDevice(currentStats.levelIndex));
				offlineLeaderboard.entries.Add(entry);
				levelLeaderboard.SetLevelLeaderboard(offlineLeaderboard, ApplicationManager.instance.currentLevelIndex);
				LeanTween.delayedCall(lbNewEntryWaitTime, delegate() {
					levelLeaderboard.SetAndAnimateNewLevelScoreIfHigher(finalScore + moveBonus, currentStats.oldScore);
					MenuManager.instance.socialHUD.SetTotalScore();					
				});
			}

		});

		levelText.text = "STAGE " + (currentStats.levelIndex + 1);

		failedImage.gameObject.SetActive(failed);
		completedImage.gameObject.SetActive(!failed);
		StartCoroutine(SetStats());

		nextButton.gameObject.SetActive(!failed);
		nextButtonHighlight.gameObject.SetActive(!failed);
		retryButtonHighlight.gameObject.SetActive(failed);

		curtain.enabled = true;
		LeanTween.alpha(curtain.rectTransform, 0.8f, showTime);
	}

	public void ShowCompleted(int finalScore, int moveBonus, int coinsCollected, int coinsTotal, int movesLeft)
	{
		InitMenu(false, finalScore, moveBonus, coinsCollected, coinsTotal, movesLeft);
		Show ();
	}

	/// <summary>
	/// The stats screen is not initialised until the level-up menu has been dismissed.
	/// </summary>
	public void ShowCompletedWithLevelUp(int finalScore, int moveBonus, int coinsCollected, int coinsTotal, int movesLeft)
	{
		StartCoroutine(ShowAndHideLevelUp(delegate {
			InitMenu(false, finalScore, moveBonus, coinsCollected, coinsTotal, movesLeft);
			Show();
		}));
	}

	/// <summary>
	/// Results are posted even when leaving mid-animation. HideInstantly then stops the remaining
	/// coroutines.
	/// </summary>
	public void MenuButton()
	{
		if(!endRoutineFinished)
		{
			FinishEndRoutine();
		}
		HideInstantly();
		ApplicationManager.instance.LoadMainMenu();
	}

	public void RetryButton()
	{
		LevelButtonAction(ApplicationManager.instance.ReloadLevel);
	}

	public void NextButton()
	{
		LevelButtonAction(ApplicationManager.instance.LoadNextLevel);
	}

	/// <summary>
	/// Coroutines are stopped before finishing early, so SetStats cannot later run FinishEndRoutine
	/// a second time. Loading only happens with a life available; otherwise the lives menu opens
	/// and this screen stays.
	/// </summary>
	void LevelButtonAction(Action LevelLoadAction)
	{
		if(!endRoutineFinished)
		{
			StopAllCoroutines();
			FinishEndRoutine();
		}

		if(PlayerData.GetLifeCount() > 0)
		{
			MenuManager.instance.socialHUD.HideInstantly();
			HideInstantly();
			LevelLoadAction();
		}
		else
		{
			MenuManager.instance.menuLives.Open();
		}
	}

	public override void Hide ()
	{
		_audio.Stop();
		StopAllCoroutines();
		LeanTween.alpha(curtain.rectTransform, 0, showTime);
		// The curtain is disabled only after its fade to transparent completes.
		LeanTween.delayedCall(showTime, delegate {curtain.enabled = false;});
		nextButtonHighlight.gameObject.SetActive(false);
		retryButtonHighlight.gameObject.SetActive(false);

		base.Hide ();
	}

	public override void HideInstantly ()
	{
		_audio.Stop();
		StopAllCoroutines();
		Color c = curtain.color;
		c.a = 0;
		curtain.color = c;
		curtain.enabled = false;
		nextButtonHighlight.gameObject.SetActive(false);
		retryButtonHighlight.gameObject.SetActive(false);

		base.HideInstantly();
	}

	void OnEnable()
	{
		_audio = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Polls each frame until the level-up menu reports it is hidden, then waits half a second
	/// before the callback.
	/// </summary>
	IEnumerator ShowAndHideLevelUp(Action endDelegate)
	{
		levelUpMenu.SetDataFromLevel(PlayerData.GetBallLevelIndex() + 1);
		levelUpMenu.Show();
		MenuManager.instance.menuSkins.SetButtonUnlocked(PlayerData.GetBallLevelIndex());

		while(levelUpMenu.IsShown())
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(0.5f);

		endDelegate();
	}

	/// <summary>
	/// Zeroes the displays, waits for the fade-in, plays the result clip and starts counting 0.25 s
	/// before it ends. The roll sound covers the phases that will actually run. With setStatsTime
	/// 3, a move bonus and super coins, it lasts 3 + 0.6 = 3.6 s. Without either, it lasts 2.4 s.
	/// </summary>
	IEnumerator SetStats()
	{
		endRoutineStarted = true;
		superModeImage.enabled = false;
		superModeText.enabled = false;

		scoreText.text = "0";
		coinsCollectedText.text = "0";
		movesText.text = "0";
		coinsTotalText.text = currentStats.coinsTotal.ToString();

		yield return new WaitForSeconds(showTime);


		_audio.Play();

		yield return new WaitForSeconds(_audio.clip.length - 0.25f);

		float rollSoundTime = 0;
		if(currentStats.moveBonus > 0)
		{
			rollSoundTime = setStatsTime;
		}
		else
		{
			rollSoundTime = setStatsTime * 0.8f;
		}

		if(currentStats.superModeCoins > 0)
		{
			rollSoundTime += setStatsTime * 0.2f;
		}

		StartCoroutine(RollSound(rollSoundTime));
		StartCoroutine(RollNumbers(scoreText, 0, currentStats.finalScore, setStatsTime * 0.8f));
		// Score and coins count up together, and only the coins coroutine is awaited since both
		// take the same time.
		yield return StartCoroutine(RollNumbers(coinsCollectedText, 0, currentStats.coinsCollected, setStatsTime * 0.8f));

		if(currentStats.moveBonus > 0)
		{
			StartCoroutine(RollNumbers(movesText, 0, currentStats.movesLeft, setStatsTime * 0.2f));
			// The bonus phase continues the score from finalScore to finalScore plus moveBonus
			// while the moves count rises.
			yield return StartCoroutine(RollNumbers(scoreText, currentStats.finalScore, currentStats.finalScore + currentStats.moveBonus, setStatsTime * 0.2f));
		}

		if(currentStats.superModeCoins > 0)
		{
			superModeImage.enabled = true;
			superModeText.enabled = true;
			yield return StartCoroutine(RollNumbers(superModeText, 0, currentStats.superModeCoins, setStatsTime * 0.2f, "+"));
		}

		FinishEndRoutine();
	}

	/// <summary>
	/// Writes exact final values, which covers an interrupted count-up. Failure posts only the
	/// failed state. Success posts the score including the move bonus and the completion.
	/// </summary>
	void FinishEndRoutine()
	{
		endRoutineFinished = true;
		endRoutineStarted = false;

		scoreText.text = (currentStats.finalScore + currentStats.moveBonus).ToString();
		coinsCollectedText.text = currentStats.coinsCollected.ToString();

		if(currentStats.moveBonus > 0)
		{
			movesText.text = currentStats.movesLeft.ToString();
		}

		if(currentStats.superModeCoins > 0)
		{
			superModeImage.enabled = true;
			superModeText.enabled = true;
			superModeText.text = "+" + currentStats.superModeCoins.ToString();
		}

		_audio.Stop();
		_audio.pitch = 1;

		if(currentStats.failed)
		{
			PlayerData.PostLevelFailed(currentStats.levelIndex, null, null);
		}
		else
		{
			PlayerData.PostLevelScore(currentStats.levelIndex, currentStats.finalScore + currentStats.moveBonus, null, null);
			PlayerData.PostLevelCompleted(currentStats.levelIndex, null, null);
		}
	}

	IEnumerator RollSound(float time)
	{
		// Pitch 3 speeds up the roll clip; pitch is restored to 1 here and in FinishEndRoutine.
		_audio.pitch = 3;
		_audio.clip = scoreRollSound;
		_audio.Play();
		yield return new WaitForSeconds(time);
		_audio.Stop();
		_audio.pitch = 1;
	}

	/// <summary>
	/// Shows a linear interpolation rounded to int. From 0 to 500 over 2.4 s, it shows 250 at 1.2
	/// s. The last line sets exactly "to", and with time 0 or less the loop is skipped.
	/// </summary>
	IEnumerator RollNumbers(Text text, int from, int to, float time, string prefix = "")
	{
		float cumTime = 0;
		int amount = to - from;
		while(cumTime < time)
		{
			text.text = prefix + Mathf.RoundToInt(from + (cumTime / time * amount)).ToString();
			cumTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		text.text = prefix + to.ToString();
	}
}
