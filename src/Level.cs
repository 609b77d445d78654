/*
 * Sets up a level's scene objects and tile grid in the editor and starts the level at runtime.
 * InitializeEmpty creates the child containers and a 25 by 25 grid description, and
 * RegenerateTileData rebuilds generated tile objects from that description. CalculateBounds and
 * the gizmo drawing both walk every grid cell through tileData. At runtime, Start loads shared
 * scenes and waits before handing control to LevelManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Level : MonoBehaviour
{
	public Transform levelObjectsTransform;
	public Transform tileObjectsTransform;
	public Transform colliderObjectsTransform;
	public float playerStartX;
	public float playerStartZ;
	public int moveCount = 5;
	public float longBallDistance = 100;
	/// <summary>
	/// Grid description that CalculateBounds, the gizmos and the player start position all read;
	/// InitializeEmpty replaces it with a fresh 25 by 25 grid.
	/// </summary>
	public TileDataDescription tileData;
	/// <summary>
	/// Generated tile output, parented under the tile and collider containers set in
	/// InitializeEmpty.
	/// </summary>
	public GeneratedTileData generatedTileData;
	public bool drawFocusRect;

	public Bounds bounds;
	public int superModeScore = 5000;

	public CurvySpline cameraSpline;

	public void SetPlayerStart(float x, float z)
	{
		playerStartX = x;
		playerStartZ = z;
	}

	/// <summary>
	/// The start is stored as two floats and turned into a world position by tileData, so it stays
	/// tied to the grid's layout.
	/// </summary>
	public Vector3 GetPlayerStartPosition()
	{
		return tileData.GetTilePosition(playerStartX, playerStartZ);
	}

	public void InitializeEmpty()
	{
		CreateHierarchyIfNecessary();

		generatedTileData = new GeneratedTileData();
		generatedTileData.tileObjectContainer = tileObjectsTransform;
		generatedTileData.colliderContainer = colliderObjectsTransform;

		tileData = new TileDataDescription();
		tileData.SetGridSize(25, 25);
	}

	/// <summary>
	/// Old generated objects are destroyed first so regeneration does not leave duplicates under
	/// the containers.
	/// </summary>
	public void RegenerateTileData()
	{
		generatedTileData.DestroyGeneratedData();
		tileData.GenerateTileData(generatedTileData);
	}

	/// <summary>
	/// Only missing containers are created, so calling this repeatedly keeps existing children and
	/// their contents.
	/// </summary>
	public void CreateHierarchyIfNecessary()
	{
		if(levelObjectsTransform == null)
		{
			levelObjectsTransform = new GameObject("LevelObjects").transform;
			levelObjectsTransform.parent = transform;
		}
		
		if(tileObjectsTransform == null)
		{
			tileObjectsTransform = new GameObject("TileObjects").transform;
			tileObjectsTransform.parent = transform;
		}

		if(colliderObjectsTransform == null)
		{
			colliderObjectsTransform = new GameObject("ColliderObjects").transform;
			colliderObjectsTransform.parent = transform;
		}

	}

	/// <summary>
	/// The first non-empty tile seeds a one-unit box at its position and later tiles grow it. With
	/// no non-empty tiles, bounds keeps its previous value.
	/// </summary>
	public void CalculateBounds()
	{
		bool boundsStarted = false;
		for(int x = 0 ; x < tileData.tilesX ; x++)
		{
			for(int z = 0 ; z < tileData.tilesZ ; z++)
			{
				if(tileData.GetTile(x, z) != TileType.EMPTY)
				{
					Vector3 tilePos = tileData.GetTilePosition(x, z);
					if(!boundsStarted)
					{
						bounds = new Bounds(tilePos, Vector3.one);
						boundsStarted = true;

					}
					else
					{
						bounds.Encapsulate(tilePos);
					}

				}
			}
		}
	}


	/// <summary>
	/// Runs level setup only in play mode. The two end-of-frame waits give the just-loaded shared
	/// content time to come up before InitLevel is called.
	/// </summary>
	IEnumerator Start()
	{
		if(Application.isPlaying)
		{
			AlwaysLoaded.LoadIfNotLoaded();
			LevelEssentials.LoadIfNotLoaded();

			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			LevelManager.instance.InitLevel();

		}
	}
	void OnDrawGizmos()
	{
		Gizmos.color = new Color(0, 0, 0, 0.7f);
		if(drawFocusRect)
		{
			Vector3 size = tileData.GetFocusRectSize();
			// The focus rect position is treated as a corner. Adding half the size and subtracting
			// half a tile centres the cube, lifted 0.1 so it draws above the floor.
			Vector3 pos = tileData.GetFocusRectPosition() + Vector3.up * 0.1f
				+ size/2.0f ;

			pos -= TileDataDescription.TILE_SIZE_VECTOR/2f;
		
			Gizmos.DrawCube(pos, size);

		}

		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(GetPlayerStartPosition() +  Vector3.up * 1.75f, 1.75f);


		Gizmos.color = Color.white;
		for(int x = 0 ; x < tileData.tilesX ; x++)
		{
			for(int z = 0 ; z < tileData.tilesZ ; z++)
			{
				TileType type = tileData.GetTile(x, z);
				switch(type)
				{
					case TileType.EMPTY:
						Gizmos.color = Color.black;
						break;
					case TileType.FLOOR:
						Gizmos.color = Color.green;
						break;
					case TileType.WALL:
						Gizmos.color = Color.blue;
						break;
					case TileType.CORNER:
						Gizmos.color = Color.yellow;
						break;
					case TileType.INNER_CORNER:
						Gizmos.color = Color.gray;
						break;
					case TileType.DIAGONAL:
						Gizmos.color = Color.red;
						break;


				}
				// Each cell is drawn as a wire box one tile in size, offset by this object's
				// position and coloured by tile type.
				Gizmos.DrawWireCube(transform.position + tileData.GetTilePosition(x, z),
				                    TileDataDescription.TILE_SIZE_VECTOR);
			}
		}
	}
}
