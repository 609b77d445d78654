/*
 * Empty component with no fields or methods that only tags its object.
 */
using UnityEngine;

public class PlayerSpawnPoint : MonoBehaviour
{
	
}
