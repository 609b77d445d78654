using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using A = TileAttributes;
using T = TileType;

/// <summary>The tile editor: rooms, merging, removal, growth, focus rectangle, bounds, and what is generated from a tile set.</summary>
public class TileEditorTests : GameTest
{
	static TileSet Set { get { return Scenes.LevelDb().tileDataSettings[0].tileSet; } }

	/// <summary>A 12x12 grid with the rooms given as (minX, minZ, maxX, maxZ) groups.</summary>
	static TileDataDescription Grid(params int[] r)
	{
		TileDataDescription t = new TileDataDescription();
		t.SetGridSize(12, 12);
		for (int i = 0; i < r.Length; i += 4)
			t.AddRoomRect(r[i], r[i + 1], r[i + 2], r[i + 3]);
		return t;
	}

	static void Is(TileDataDescription t, int x, int z, T type, A a)
	{
		Assert.Equal(type, t.GetTile(x, z));
		Assert.Equal(a, t.GetAttributes(x, z));
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(expected == actual, expected + " != " + actual);
	}

	static BoxCollider[] Walls(Level level, string name)
	{
		return level.generatedTileData.colliderContainer.GetComponentsInChildren<BoxCollider>().Where(c => c.name == name).ToArray();
	}

	static string Clone(GameObject prefab) { return prefab.name + "(Clone)"; }

	[Fact]
	public void GeneratesRoomWithSecretRoom()
	{
		Level level = Scenes.NewLevel("TestLevel");
		level.tileData.AddRoomRect(0, 0, 4, 5);
		level.tileData.AddSecretRoomRect(3, 1, 7, 4);
		level.RegenerateTileData();
		GeneratedTileData g = level.generatedTileData;

		Assert.Equal(Clone(Set.cornerLeftBack), g.GetTileObject(0, 0).name);
		Assert.Equal(Clone(Set.wallLeft), g.GetTileObject(0, 2).name);
		GameObject floor = g.GetTileObject(1, 3);
		Assert.Equal(Clone(Set.floor), floor.name);
		Near(new Vector3(5, 0, 15), floor.transform.position);
		Assert.True(floor.isStatic);
		// The secret doorway shows a wall until found; the secret room's pieces wait apart.
		GameObject door = g.GetTileObject(3, 2);
		Assert.Equal(Clone(Set.wallRight), door.name);
		Assert.Contains(door, g.hideWhenSecretFound);
		Assert.Equal(3, g.hideWhenSecretFound.Count);
		Assert.Null(g.GetTileObject(4, 2));
		Assert.Equal(12, g.secretContainer.childCount);

		BoxCollider[] all = g.colliderContainer.GetComponentsInChildren<BoxCollider>();
		Assert.Equal(new[] { "Ceiling", "Floor", "SecretWallCollider", "WallCollider0x0", "WallCollider0x0", "WallCollider0x4", "WallCollider3x1", "WallCollider3x3", "WallCollider6x1" },
			all.Select(c => c.name).OrderBy(n => n, System.StringComparer.Ordinal));
		BoxCollider left = Walls(level, "WallCollider0x0").Single(c => c.size.x == 1);
		Near(new Vector3(1, 2.5f, 20), left.size);
		Near(new Vector3(-2.3f, 1.25f, 10), left.transform.position);
		Assert.NotNull(left.GetComponent<Wall>());
		BoxCollider ground = Walls(level, "Floor")[0];
		Near(new Vector3(125, 2, 125), ground.size);
		Near(new Vector3(60, -1, 60), ground.transform.position);
		Assert.Same(Set.floorMaterial, ground.material);

		BoxCollider secret = Walls(level, "SecretWallCollider")[0];
		Assert.True(secret.isTrigger);
		Near(new Vector3(17, 0, 10), secret.transform.position);
		Assert.Same(g.secretContainer.gameObject, secret.GetComponent<SecretTrigger>().secretContainer);
		NoErrors();
	}

	[Fact]
	public void MergesTouchingRooms()
	{
		// Side by side: the shared wall opens into floor, its corners become straight walls.
		TileDataDescription t = Grid(0, 0, 5, 5, 4, 0, 9, 5);
		Is(t, 4, 0, T.WALL, A.BACK);
		Is(t, 4, 4, T.WALL, A.FORWARD);
		Assert.Equal(T.FLOOR, t.GetTile(4, 2));
		Assert.True(t.HasAttributes(4, 2, A.DIRECTION_RIGHT));
		Is(t, 6, 2, T.FLOOR, A.NONE);
		Is(t, 8, 0, T.CORNER, A.RIGHT_BACK);

		// A narrower room: the wall under its corners turns into inner corners.
		t = Grid(0, 0, 5, 10, 4, 3, 9, 7);
		Is(t, 4, 3, T.INNER_CORNER, A.LEFT | A.FORWARD | A.DIRECTION_RIGHT);
		Is(t, 4, 6, T.INNER_CORNER, A.LEFT | A.BACK | A.DIRECTION_RIGHT);
		Assert.Equal(T.FLOOR, t.GetTile(4, 4));
		Is(t, 4, 7, T.WALL, A.RIGHT);

		// A wider room: the old corners inside its wall turn into inner corners.
		t = Grid(0, 3, 5, 7, 4, 0, 9, 10);
		Is(t, 4, 3, T.INNER_CORNER, A.RIGHT_FORWARD);
		Is(t, 4, 6, T.INNER_CORNER, A.RIGHT_BACK);
		Is(t, 4, 1, T.WALL, A.LEFT);

		// Corner on corner: a diagonal inner corner.
		t = Grid(0, 0, 5, 5, 4, 4, 9, 9);
		Is(t, 4, 4, T.DIAGONAL_INNER_CORNER, A.RIGHT_FORWARD);

		// Too narrow for a floor: ignored.
		t = Grid(0, 0, 1, 5);
		Is(t, 0, 0, T.EMPTY, A.NONE);
	}

	[Fact]
	public void SecretRoomIsFlaggedWallsIncluded()
	{
		TileDataDescription t = Grid(0, 0, 8, 12);
		t.AddSecretRoomRect(7, 3, 12, 8);
		for (int x = 7; x < 12; x++)
			for (int z = 3; z < 8; z++)
				Assert.True(t.HasAttributes(x, z, A.SECRET), x + "," + z);
		Assert.False(t.HasAttributes(6, 5, A.SECRET));
		Assert.False(t.HasAttributes(7, 2, A.SECRET));
		Assert.False(t.HasAttributes(7, 8, A.SECRET));
		Is(t, 7, 3, T.INNER_CORNER, A.LEFT | A.FORWARD | A.DIRECTION_RIGHT | A.SECRET);
		Is(t, 11, 7, T.CORNER, A.RIGHT_FORWARD | A.SECRET);
		// A plain room drawn over it clears the flag inside.
		t.AddRoomRect(8, 4, 11, 7);
		Is(t, 9, 5, T.FLOOR, A.NONE);
	}

	[Fact]
	public void RemoveRectLeavesWallsAndInnerCorners()
	{
		TileDataDescription t = Grid(0, 0, 10, 10);
		t.RemoveRect(3, 3, 6, 6);
		Is(t, 2, 2, T.INNER_CORNER, A.LEFT_BACK);
		Is(t, 2, 6, T.INNER_CORNER, A.LEFT_FORWARD);
		Is(t, 6, 2, T.INNER_CORNER, A.RIGHT_BACK);
		Is(t, 6, 6, T.INNER_CORNER, A.RIGHT_FORWARD);
		Is(t, 4, 2, T.WALL, A.FORWARD);
		Is(t, 4, 6, T.WALL, A.BACK);
		Is(t, 2, 4, T.WALL, A.RIGHT);
		Is(t, 6, 4, T.WALL, A.LEFT);
		Is(t, 3, 3, T.EMPTY, A.NONE);
		Is(t, 5, 5, T.EMPTY, A.NONE);

		// Cut through the outer wall (over the grid's edge): that wall ends in corners.
		t = Grid(0, 0, 10, 10);
		t.RemoveRect(3, 0, 6, 3);
		Is(t, 2, 0, T.CORNER, A.RIGHT_BACK);
		Is(t, 6, 0, T.CORNER, A.LEFT_BACK);
		Is(t, 2, 3, T.INNER_CORNER, A.LEFT_FORWARD);
		Is(t, 4, 3, T.WALL, A.BACK);
		Is(t, 4, 0, T.EMPTY, A.NONE);
	}

	[Fact]
	public void GridGrowsAndPushesTiles()
	{
		TileDataDescription t = new TileDataDescription();
		t.SetGridSize(10, 10);
		t.AddRoomRect(0, 0, 4, 4);
		int px, pz;
		t.EnsureSizeForRect(-2, -1, 12, 5, out px, out pz);
		Assert.Equal(2, px);
		Assert.Equal(1, pz);
		Assert.Equal(14, t.tilesX);
		Assert.Equal(11, t.tilesZ);
		Is(t, 2, 1, T.CORNER, A.LEFT_BACK);
		Is(t, 5, 4, T.CORNER, A.RIGHT_FORWARD);
		Is(t, 0, 0, T.EMPTY, A.NONE);
		Near(new Vector3(32.5f, 0, 25), t.bounds.center);
		Near(new Vector3(70, 0, 55), t.bounds.size);

		t.EnsureSizeForRect(0, 0, 12, 20, out px, out pz);
		Assert.Equal(0, px + pz);
		Assert.Equal(14, t.tilesX);
		Assert.Equal(20, t.tilesZ);
		Is(t, 2, 1, T.CORNER, A.LEFT_BACK);

		// A room at negative x lands where asked, the old room pushed along.
		t.AddRoomRect(-3, 1, 0, 4);
		Assert.Equal(17, t.tilesX);
		Is(t, 0, 1, T.CORNER, A.LEFT_BACK);
		Is(t, 2, 3, T.CORNER, A.RIGHT_FORWARD);
		Is(t, 5, 1, T.CORNER, A.LEFT_BACK);
	}

	[Fact]
	public void FocusRectAndBounds()
	{
		TileDataDescription t = Grid();
		t.SetFocusRect(new Vector3(12, 0, 1), new Vector3(3, 0, 7));
		Assert.Equal(new[] { 0, 0, 3, 2 }, new[] { t.focusRectX, t.focusRectZ, t.focusRectWidth, t.focusRectDepth });
		t.SetFocusRect(new Vector3(-1, 0, 11), new Vector3(22, 0, 4));
		Assert.Equal(new[] { -1, 0, 6, 3 }, new[] { t.focusRectX, t.focusRectZ, t.focusRectWidth, t.focusRectDepth });
		Near(new Vector3(-5, 0, 0), t.GetFocusRectPosition());
		Near(new Vector3(30, 0, 15), t.GetFocusRectSize());

		Level level = Scenes.NewLevel("TestLevel");
		level.bounds = new Bounds(Vector3.one, Vector3.one);
		level.CalculateBounds();
		Near(Vector3.one, level.bounds.center);
		level.tileData.AddRoomRect(2, 3, 6, 8);
		level.CalculateBounds();
		Near(new Vector3(9.5f, -0.5f, 14.5f), level.bounds.min);
		Near(new Vector3(25, 0.5f, 35), level.bounds.max);
	}

	[Fact]
	public void ColliderRunsEndHalfATileShortOfInnerCorners()
	{
		Level level = Scenes.NewLevel("TestLevel");
		level.tileData.AddRoomRect(0, 0, 5, 12);
		level.tileData.AddRoomRect(4, 1, 9, 5);
		level.tileData.AddRoomRect(4, 7, 9, 11);
		level.RegenerateTileData();

		// Inner corners at z = 4 and 7: the comment's example moved by 4 tiles.
		BoxCollider between = Walls(level, "WallCollider4x4").Single(c => c.size.x == 1);
		Near(new Vector3(1, 2.5f, 10), between.size);
		Near(new Vector3(22.3f, 1.25f, 27.5f), between.transform.position);
		// Inner corner to corner: only the start moves.
		BoxCollider top = Walls(level, "WallCollider4x10").Single();
		Near(new Vector3(17.5f, 2.5f, 1), top.size);
		Near(new Vector3(31.25f, 1.25f, 52.3f), top.transform.position);
		// Corner to corner: full length.
		BoxCollider outer = Walls(level, "WallCollider0x0").Single(c => c.size.x == 1);
		Near(new Vector3(1, 2.5f, 55), outer.size);
		Near(new Vector3(-2.3f, 1.25f, 27.5f), outer.transform.position);
		// Between a corner and the inner corner next to it there is no run.
		Assert.Empty(Walls(level, "WallCollider4x0"));
	}
}
