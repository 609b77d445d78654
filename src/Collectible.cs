using UnityEngine;

/// <summary>
/// A coin. The ball collects it by entering its trigger (or the coin magnet pulling it in): it
/// counts for this move and this level, and for super mode while that is on, then hides.
/// </summary>
public class Collectible : MonoBehaviour
{
	public bool collected;

	public bool IsCollected()
	{
		return collected;
	}

	public void Collect()
	{
		if(collected)
		{
			return;
		}
		collected = true;

		PlayerStatus status = LevelManager.instance.playerStatus;
		status.collectiblesThisMove++;
		status.collectiblesCollected++;
		if(LevelManager.instance.superModeActive)
		{
			status.superModeCollectiblesCollected++;
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Only the ball's own collider counts, not the larger trigger spheres among its children.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		if(collider.GetComponent<Player>())
		{
			Collect();
		}
	}
}
