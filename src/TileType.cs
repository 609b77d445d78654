/// <summary>
/// What stands on one grid cell. EMPTY is 0, so a freshly allocated grid is empty.
/// </summary>
public enum TileType
{
	EMPTY = 0,
	FLOOR,
	WALL,
	CORNER,
	INNER_CORNER,
	DIAGONAL,
	DIAGONAL_INNER_CORNER
}
