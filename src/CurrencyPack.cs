/// <summary>
/// The gem packs, in the order of PlayerData's pack and market item tables.
/// </summary>
public enum CurrencyPack
{
	TINY,
	RAD,
	MEGA,
	BRALAREL,
	/// <summary>
	/// The shop's name for the Super+ Pack, the same pack as BRALAREL.
	/// </summary>
	SUPERPLUS = BRALAREL,
	TICK_COUNT
}
