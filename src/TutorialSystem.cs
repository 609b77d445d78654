using System;

/// <summary>
/// First-time tutorials: each is shown once while tutorials are on, then marked seen.
/// </summary>
public static class TutorialSystem
{
	public enum Tutorial
	{
		FirstTimeOutOfMoves,
		FirstTimeOutOfEnergy,
		FirstTimeEnergyShop,
		FirstTimeDiamondShop,
		FirstTimeBallShop,
		World1,
		World2,
		World3,
		World4,
		World5,
		TICK_COUNT
	}

	/// <summary>
	/// Shows the tutorial when tutorials are on and it has not been seen, marking it seen; after
	/// runs when it closes. Otherwise after runs at once.
	/// </summary>
	public static void BeginTutorial(Tutorial t, Action after = null)
	{
		if (AreTutorialsOn() && !PlayerData.IsTutorialSeen(t))
		{
			PlayerData.SetTutorialSeen(t);
			MenuManager.instance.tutorialMenu.ShowTutorial(t, after);
		}
		else if (after != null)
		{
			after();
		}
	}

	/// <summary>
	/// Turning tutorials on marks them all unseen, so each shows again.
	/// </summary>
	public static void ToggleTutorials(bool on)
	{
		PlayerData.SetInt("tutorialsOn", on ? 1 : 0);

		if (on)
			PlayerData.SetTutorialsUnseen();
	}

	public static bool AreTutorialsOn()
	{
		return PlayerData.GetInt("tutorialsOn") == 1;
	}

	/// <summary>
	/// World 0 gives World1.
	/// </summary>
	public static Tutorial GetTutorialForWorld(int world)
	{
		return Tutorial.World1 + world;
	}
}
