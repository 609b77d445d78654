/*
 * Plays levels through the map and checks the end menu, level-up, world-completed, out-of-moves
 * and pause menus, along with the coin, gem, score, unlock and life values they change. The
 * helpers reach the menu singletons, start a level after unlocking it, trigger coins and the
 * finish, and set the life balance. Several tests rely on waits long enough for the end menu's
 * roll-up.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Level end (completed, level-up, world completed), out of moves, pause, and the life rules under them.</summary>
public class LevelEndTests : GameTest
{
	static LevelEndMenu End { get { return MenuManager.instance.levelEndMenu; } }
	static IAPMenuMoves Moves { get { return MenuManager.instance.menuMoves; } }
	static PauseMenu Pause { get { return MenuManager.instance.pauseMenu; } }
	static PlayerStatus Status { get { return MenuManager.instance.playerStatus; } }
	static Vector3 Ball { get { return LevelManager.instance.player.transform.position; } }

	static void Play(int level)
	{
		// The level is unlocked before the map is shown, then started through its level button.
		PlayerData.SetLastLevelUnlocked(level);
		ToMap();
		PlayLevel(level);
	}

	/// <summary>
	/// Coins go in first, so they are counted before the finish trigger ends the level.
	/// </summary>
	static void Finish(params int[] coins)
	{
		foreach (int c in coins)
			Send("Coin" + c, "OnTriggerEnter", "Player");
		Send("FinishArea", "OnTriggerEnter", "Player");
	}

	/// <summary>A one-move level: one launch, then the ball stops.</summary>
	static void RunOutOfMoves()
	{
		// With one move allowed, a single launch uses them all, and 5 s lets the ball stop.
		LevelManager.instance.level.moveCount = 1;
		Drag(0, -300);
		Wait(5);
	}

	static void SetLives(int n) { PlayerData.StoreAssets.LIFE_CURRENCY.ResetBalance(n); }

	[Fact]
	public void CompletesLevelAndPlaysNext()
	{
		Play(0);
		Drag(0, -300);
		Wait(1);
		// Score trace: the level base of 4000 plus 100 per coin gives 4400 for four coins, 4100
		// for one and 4000 for none. The score is stored only after the roll-up: 0 before it and
		// 4400 after.
		Finish(1, 2, 3, 4);
		Assert.True(End.IsShown());
		Assert.Equal(4, PlayerData.GetCoinCount());
		Assert.Equal(0, PlayerData.GetLevelScoreFromDevice(0));
		Wait(8);
		Assert.True(End.endRoutineFinished);
		Assert.Equal("4400", End.scoreText.text);
		Assert.Equal("4", End.movesText.text);
		Assert.Equal("4", End.coinsCollectedText.text);
		Assert.Equal("6", End.coinsTotalText.text);
		Assert.Equal(4400, PlayerData.GetLevelScoreFromDevice(0));
		Assert.Equal(4400, PlayerData.GetInt("totalScore"));
		Assert.Equal(1, PlayerData.GetLastLevelUnlocked());
		Assert.Equal("You", End.levelLeaderboard.rows[0].nameText.text);
		Assert.Equal("4400", End.levelLeaderboard.rows[0].scoreText.text);

		// Next loads Level2, which is index 1.
		Call("LevelEndMenu", "NextButton");
		Wait(3);
		Assert.False(End.IsShown());
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.Equal(1, ApplicationManager.instance.currentLevelIndex);
		NoErrors();
	}

	[Fact]
	public void ButtonDuringRollUpSkipsToFinalAndNeedsLives()
	{
		Play(0);
		Drag(0, -300);
		Wait(1);
		Finish(1);
		Wait(1);
		Assert.False(End.endRoutineFinished);
		SetLives(0);
		// Retry during the roll-up jumps to the final values and posts them. With 0 lives it opens
		// the lives menu instead, and the end menu and move index stay.
		Call("LevelEndMenu", "RetryButton");
		Assert.True(End.endRoutineFinished);
		Assert.Equal("4100", End.scoreText.text);
		Assert.Equal("1", End.coinsCollectedText.text);
		Assert.Equal(4100, PlayerData.GetLevelScoreFromDevice(0));
		Assert.Equal(1, PlayerData.GetLastLevelUnlocked());
		Assert.True(MenuManager.instance.menuLives.IsShown());
		Wait(2);
		Assert.True(End.IsShown());
		Assert.Equal(1, Status.moveIndex);

		SetLives(7);
		// With lives available the retry reloads Level1 and resets the move index. After this run
		// the count is still 7.
		Call("LevelEndMenu", "RetryButton");
		Wait(7);
		Assert.False(End.IsShown());
		Assert.Equal(0, Status.moveIndex);
		Assert.Equal("Level1", Application.loadedLevelName);

		// A lower score keeps the best one and the total.
		Drag(0, -300);
		Wait(1);
		Finish();
		Wait(8);
		Assert.Equal("4000", End.scoreText.text);
		// The lower 4000 leaves both the best score and the total at 4100.
		Assert.Equal(4100, PlayerData.GetLevelScoreFromDevice(0));
		Assert.Equal(4100, PlayerData.GetInt("totalScore"));
		Assert.Equal(7, PlayerData.GetLifeCount());
		NoErrors();
	}

	[Fact]
	public void MenuButtonDuringRollUpPostsResult()
	{
		Play(0);
		Drag(0, -300);
		Wait(1);
		Finish(1);
		Wait(1);
		Call("LevelEndMenu", "MenuButton");
		Assert.Equal(4100, PlayerData.GetLevelScoreFromDevice(0));
		Assert.Equal(4100, PlayerData.GetInt("totalScore"));
		Assert.Equal(1, PlayerData.GetLastLevelUnlocked());
	}

	[Fact]
	public void LevelUpMenuComesBeforeEndMenu()
	{
		ToMap();
		// 18 coins plus the 2 collected reach the next ball level. The level-up menu shows "Level
		// 2" and power 110 (+10).
		PlayerData.AddCoins(18);
		PlayLevel(0);
		Drag(0, -300);
		Wait(1);
		Finish(1, 2);
		LevelUpMenu up = MenuManager.instance.levelUpMenu;
		Assert.True(up.IsShown());
		Assert.Equal("Level 2", up.levelText.text);
		Assert.Equal("110 (+10)", up.powerText.text);
		Wait(3);
		Assert.False(End.IsShown());
		// The new coins are added, and the end menu appears, only after the level-up menu is
		// hidden, between 0.3 and 0.8 s later.
		Assert.Equal(18, PlayerData.GetCoinCount());
		Call("LevelUpMenu", "Hide");
		Wait(0.3f);
		Assert.False(End.IsShown());
		Wait(0.5f);
		Assert.True(End.IsShown());
		Assert.Equal(20, PlayerData.GetCoinCount());
		Assert.Equal(1, PlayerData.GetBallLevelIndex());
		NoErrors();
	}

	[Fact]
	public void CompletingWorldGivesGemThenMenuButton()
	{
		Play(19);
		Finish();
		WorldCompletedMenu world = MenuManager.instance.worldCompletedMenu;
		Assert.True(world.IsShown());
		Assert.Equal("NEON CITY COMPLETED!", world.completedText.text);
		Wait(8);
		Assert.Equal(20, PlayerData.GetLastLevelUnlocked());
		int gems = PlayerData.GetGemCount();
		// Claiming gives one gem and clears the new-world flag for level 19.
		Call("WorldCompletedMenu", "ClaimReward");
		Assert.Equal(gems + 1, PlayerData.GetGemCount());
		Assert.False(world.IsShown());
		Assert.False(PlayerData.IsNewWorldCompleted(19));

		// Going to the menu still works with 0 lives.
		SetLives(0);
		Call("LevelEndMenu", "MenuButton");
		Wait(3);
		Assert.False(End.IsShown());
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(MenuManager.instance.mapMenu.IsShown());
		NoErrors();
	}

	[Fact]
	public void OutOfMovesBuysThreeMoves()
	{
		Play(0);
		RunOutOfMoves();
		Assert.True(Moves.IsShown());
		Assert.True(LevelManager.instance.hasEnded);
		// The first price is 4 gems. Buying leaves 1, so the balance was 5. It adds 3 moves and
		// reopens play, and the next launch makes moveIndex 2.
		Assert.Equal("4", Moves.priceText.text);
		Assert.True(Moves.adButton.gameObject.activeSelf);

		Call("IAPMenuMoves", "BuyLifeButton");
		Assert.Equal(1, PlayerData.GetGemCount());
		Assert.Equal(3, LevelManager.instance.extraMoves);
		Assert.False(LevelManager.instance.hasEnded);
		Assert.False(Moves.IsShown());
		Assert.True(MenuManager.instance.inGameHUD.IsShown());
		Drag(0, -300);
		Assert.Equal(2, Status.moveIndex);
		NoErrors();
	}

	[Fact]
	public void MovesAdDoublingPriceAndGiveUp()
	{
		Play(2);
		RunOutOfMoves();
		// The ad gives the same 3 moves without spending gems.
		Call("IAPMenuMoves", "WatchAdButton");
		Wait(0.5f);
		Assert.Equal(3, LevelManager.instance.extraMoves);
		Assert.False(LevelManager.instance.hasEnded);
		Assert.False(Moves.IsShown());
		Assert.Equal(5, PlayerData.GetGemCount());

		// The price doubles per purchase count, 4 * 2^n: 8, then 16. The ad button is hidden once
		// n is 1 or more.
		Moves.SetPrices(1);
		Assert.Equal("8", Moves.priceText.text);
		Assert.False(Moves.adButton.gameObject.activeSelf);
		Moves.SetPrices(2);
		Assert.Equal("16", Moves.priceText.text);
		// 16 is more than the 5 gems, so the gem shop opens and nothing changes.
		Call("IAPMenuMoves", "BuyLifeButton");
		Assert.True(MenuManager.instance.menuGems.IsShown());
		Assert.Equal(5, PlayerData.GetGemCount());
		Assert.Equal(3, LevelManager.instance.extraMoves);

		// Giving up shows the failed end menu without a next button. It keeps the coins at 0 and
		// the unlock at 2, and lives drop from 7 to 6.
		Call("IAPMenuMoves", "GiveUp");
		Assert.True(End.IsShown());
		Assert.True(End.failedImage.gameObject.activeSelf);
		Assert.False(End.nextButton.gameObject.activeSelf);
		Wait(8);
		Assert.Equal(0, PlayerData.GetCoinCount());
		Assert.Equal(2, PlayerData.GetLastLevelUnlocked());
		Assert.Equal(6, PlayerData.GetLifeCount());
		NoErrors();
	}

	[Fact]
	public void PausesResumesRetriesAndLeaves()
	{
		Play(2);
		Drag(0, -300);
		Wait(0.5f);
		// Pausing sets timeScale to 0 and shows "Stage 3" for index 2. The ball does not move
		// while paused.
		Call("InGameHUD", "OpenPausePanel");
		Assert.True(Pause.IsShown());
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Stage 3", Pause.levelText.text);
		Assert.True(Pause.tutorialToggle.isOn);
		Vector3 at = Ball;
		Wait(1);
		Assert.Equal(at, Ball);
		Pause.tutorialToggle.isOn = false;
		Assert.False(TutorialSystem.AreTutorialsOn());

		Call("PauseMenu", "Play");
		Assert.Equal(1f, Time.timeScale);
		Wait(0.5f);
		Assert.NotEqual(at, Ball);

		Call("InGameHUD", "OpenPausePanel");
		// Retry after a move costs a life (6). Leaving for the main menu costs another (5) and
		// sets timeScale back to 1.
		Call("PauseMenu", "Retry");
		Assert.Equal(6, PlayerData.GetLifeCount());
		Assert.False(Pause.IsShown());
		Wait(7);
		Assert.Equal(0, Status.moveIndex);
		Assert.Equal(2, ApplicationManager.instance.currentLevelIndex);

		Drag(0, -300);
		Call("InGameHUD", "OpenPausePanel");
		Call("PauseMenu", "MainMenu");
		Assert.Equal(5, PlayerData.GetLifeCount());
		Wait(3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(MenuManager.instance.mapMenu.IsShown());
		Assert.Equal(1f, Time.timeScale);
		NoErrors();
	}

	[Fact]
	public void PauseRules()
	{
		Play(2);
		Call("InGameHUD", "OpenPausePanel");
		// Retry before any move keeps all 7 lives.
		Call("PauseMenu", "Retry");
		Assert.Equal(7, PlayerData.GetLifeCount());
		Wait(7);

		LevelManager.instance.level.moveCount = 1;
		Drag(0, -300);
		Wait(0.5f);
		Call("InGameHUD", "OpenPausePanel");
		SetLives(0);
		// With 0 lives, Retry opens the lives menu over the still-open pause menu and keeps the
		// move index.
		Call("PauseMenu", "Retry");
		Assert.True(MenuManager.instance.menuLives.IsShown());
		Assert.True(Pause.IsShown());
		Assert.Equal(1, Status.moveIndex);

		Call("PauseMenu", "Play");
		Wait(5);
		Assert.True(Moves.IsShown());
		// The pause panel does not open over the moves menu, and time keeps running.
		Call("InGameHUD", "OpenPausePanel");
		Assert.False(Pause.IsShown());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void DecreaseLifeRules()
	{
		Wait(3);
		ApplicationManager am = ApplicationManager.instance;
		am.currentLevelIndex = 1;
		// At level index 1 no life is lost. At index 2 one is lost, and the regen timer starts at
		// about 10 minutes.
		PlayerData.DecreaseLife();
		Assert.Equal(7, PlayerData.GetLifeCount());

		am.currentLevelIndex = 2;
		PlayerData.DecreaseLife();
		Assert.Equal(6, PlayerData.GetLifeCount());
		Assert.InRange(PlayerData.TimeToNextRegen().TotalMinutes, 9.9, 10);

		// Below full the running timer is kept.
		PlayerData.SetNextRegenTime(DateTime.Now.AddMinutes(3));
		am.currentLevelIndex = 0;
		PlayerData.SetLastLevelUnlocked(2);
		PlayerData.DecreaseLife();
		Assert.Equal(5, PlayerData.GetLifeCount());
		Assert.InRange(PlayerData.TimeToNextRegen().TotalMinutes, 2.9, 3);

		// With infinite lives the count reads 7, while the stored balance stays at 5.
		PlayerData.StoreAssets.INFINITE_LIVES.Give(1);
		PlayerData.DecreaseLife();
		Assert.Equal(7, PlayerData.GetLifeCount());
		Assert.Equal(5, PlayerData.StoreAssets.LIFE_CURRENCY.GetBalance());
	}
}
