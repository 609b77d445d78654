using UnityEngine;

/// <summary>
/// Tile set asset: the prefab placed for each tile shape and facing, the wall collider prefab and
/// the physics material of the floor and ceiling colliders.
/// </summary>
public class TileSet : ScriptableObject
{
	public GameObject floor;

	public GameObject wallLeft;
	public GameObject wallRight;
	public GameObject wallForward;
	public GameObject wallBack;

	public GameObject cornerLeftBack;
	public GameObject cornerLeftForward;
	public GameObject cornerRightBack;
	public GameObject cornerRightForward;

	public GameObject innerCornerLeftBack;
	public GameObject innerCornerLeftForward;
	public GameObject innerCornerRightBack;
	public GameObject innerCornerRightForward;

	public GameObject diagonalInnerCornerLBRF;
	public GameObject diagonalInnerCornerLFRB;

	/// <summary>
	/// Must carry a BoxCollider; one copy is made per wall run.
	/// </summary>
	public GameObject wallColliderPrefab;

	public PhysicMaterial floorMaterial;
}
