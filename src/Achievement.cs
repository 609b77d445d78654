/// <summary>
/// World achievements, in the order of PlayerData.Achievements.
/// </summary>
public enum Achievement
{
	WORLD1_COMPLETED,
	WORLD2_COMPLETED,
	WORLD3_COMPLETED,
	WORLD4_COMPLETED,
	WORLD5_COMPLETED
}
