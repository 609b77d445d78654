/*
 * Trigger volume that moves a player who enters it back to the position given by
 * PopLastMoveStartPosition; OnEnable forces its collider into trigger mode.
 */
using UnityEngine;

public class Trap : MonoBehaviour 
{
	void OnEnable()
	{
		GetComponent<Collider>().isTrigger = true;
	}
	
	void OnTriggerEnter(Collider collider)
	{
		Player player = collider.GetComponent<Player>();
		if(player)
		{
			player.transform.position = player.PopLastMoveStartPosition();
		}
	}
}
