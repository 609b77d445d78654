using UnityEngine;

/// <summary>
/// The running level, in the LevelEssentials scene: the ball, the camera, the level's room and
/// gate, the moves left and the end of the level (completed or failed).
/// </summary>
public class LevelManager : MonoBehaviour
{
	#region Public Variables

	public static LevelManager instance;

	public Player player;
	public PlayerStatus playerStatus;
	public PanZoomCamera panZoomCamera;
	public Level level;
	public LevelGate levelGate;

	/// <summary>
	/// The level's coins, all of them, collected or not.
	/// </summary>
	public Collectible[] collectibles;

	public int extraMoves;
	public bool hasEnded;
	/// <summary>
	/// While on, moves are free and coins also count as super-mode coins.
	/// </summary>
	public bool superModeActive;

	[Header("Score")]
	public int coinScore = 100;
	public int moveLeftScore = 1000;

	#endregion

	#region Core Methods

	void Awake()
	{
		instance = this;
	}

	#endregion

	#region Shared Methods

	/// <summary>
	/// True once InitLevel has set up the level that is loaded now.
	/// </summary>
	public static bool IsLoaded()
	{
		return instance != null && instance.level != null;
	}

	/// <summary>
	/// Loaded and not ended (out of moves or finished).
	/// </summary>
	public static bool IsRunning()
	{
		return IsLoaded() && !instance.hasEnded;
	}

	/// <summary>
	/// Called by Level.Start once the shared scenes are up: puts the ball at the level's start and
	/// starts the camera's round trip over the level.
	/// </summary>
	public void InitLevel()
	{
		playerStatus = MenuManager.instance.playerStatus;
		level = FindObjectOfType<Level>();
		levelGate = level.GetComponentInChildren<LevelGate>();
		// Found now, while no coin has been collected and hidden yet.
		collectibles = level.GetComponentsInChildren<Collectible>();
		level.CalculateBounds();

		extraMoves = 0;
		hasEnded = false;
		superModeActive = false;

		player.transform.position = level.GetPlayerStartPosition();
		player.rigidbody.velocity = Vector3.zero;
		player.centerPlane = new Plane(Vector3.up, player.transform.position);

		panZoomCamera.StartLevelRoundTrip(delegate { });
	}

	public bool OutOfMoves()
	{
		return playerStatus.moveIndex >= level.moveCount + extraMoves;
	}

	public bool HasPlayerMoved()
	{
		return playerStatus.moveIndex > 0;
	}

	/// <summary>
	/// Share of the level's coins collected, 0 to 1; 0 for a level without coins.
	/// </summary>
	public float CoinCollectionPercentage()
	{
		if(collectibles.Length == 0)
		{
			return 0f;
		}
		return Mathf.Clamp01((float)playerStatus.collectiblesCollected / collectibles.Length);
	}

	/// <summary>
	/// Ends the level as completed. The level-up and new-world checks are made before the end menu
	/// opens, because the menu adds the coins and later posts the completion, after which both
	/// checks would read the new state.
	/// </summary>
	public void CompleteLevel()
	{
		hasEnded = true;

		int coins = playerStatus.collectiblesCollected;
		int movesLeft = MovesLeft();
		int finalScore = coins * coinScore + playerStatus.bonusScore;
		int moveBonus = movesLeft * moveLeftScore;

		int levelIndex = ApplicationManager.instance.currentLevelIndex;
		bool willLevelUp = PlayerData.WillLevelUpWithCoinCount(coins);
		bool completedWorld = PlayerData.IsNewWorldCompleted(levelIndex);

		LevelEndMenu endMenu = MenuManager.instance.levelEndMenu;
		if(willLevelUp)
		{
			endMenu.ShowCompletedWithLevelUp(finalScore, moveBonus, coins, collectibles.Length, movesLeft);
		}
		else
		{
			endMenu.ShowCompleted(finalScore, moveBonus, coins, collectibles.Length, movesLeft);
		}

		if(completedWorld)
		{
			MenuManager.instance.worldCompletedMenu.Show();
		}
	}

	/// <summary>
	/// Ends the level as failed (given up when out of moves): no move bonus, and a life is lost.
	/// </summary>
	public void FailCompletely()
	{
		hasEnded = true;

		int coins = playerStatus.collectiblesCollected;
		MenuManager.instance.levelEndMenu.ShowFailed(coins * coinScore + playerStatus.bonusScore, 0, coins, collectibles.Length, 0);
		PlayerData.DecreaseLife();
	}

	#endregion

	#region Private Methods

	int MovesLeft()
	{
		return Mathf.Max(level.moveCount + extraMoves - playerStatus.moveIndex, 0);
	}

	#endregion
}
