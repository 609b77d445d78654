using System;

/// <summary>
/// Per-tile flags. LEFT, RIGHT, FORWARD and BACK give the side a wall or corner stands on (a corner
/// has one of each axis, so the pairs are their unions). The DIRECTION bits are separate: they
/// record which side an opening or concealing wall faces. SECRET marks tiles of a secret room.
/// </summary>
[Flags]
public enum TileAttributes
{
	NONE = 0,

	LEFT = 1 << 0,
	RIGHT = 1 << 1,
	FORWARD = 1 << 2,
	BACK = 1 << 3,

	LEFT_BACK = LEFT | BACK,
	LEFT_FORWARD = LEFT | FORWARD,
	RIGHT_BACK = RIGHT | BACK,
	RIGHT_FORWARD = RIGHT | FORWARD,

	X_MASK = LEFT | RIGHT,
	Z_MASK = FORWARD | BACK,

	DIRECTION_LEFT = 1 << 4,
	DIRECTION_RIGHT = 1 << 5,
	DIRECTION_FORWARD = 1 << 6,
	DIRECTION_BACK = 1 << 7,

	DIRECTION_MASK = DIRECTION_LEFT | DIRECTION_RIGHT | DIRECTION_FORWARD | DIRECTION_BACK,

	SECRET = 1 << 8
}
