using UnityEngine;

/// <summary>
/// Reveal trigger of a secret room, built by TileDataDescription.GenerateColliders. The secret
/// pieces stay hidden until the ball enters; then they appear and the pieces standing in for them
/// go away.
/// </summary>
public class SecretTrigger : MonoBehaviour
{
	public GameObject secretContainer;

	bool _found;

	/// <summary>
	/// Start rather than Awake: the generator sets secretContainer right after AddComponent.
	/// </summary>
	void Start()
	{
		if(!_found && secretContainer != null)
		{
			secretContainer.SetActive(false);
		}
	}

	void OnTriggerEnter(Collider collider)
	{
		if(_found || !collider.GetComponent<Player>())
		{
			return;
		}
		_found = true;

		secretContainer.SetActive(true);

		foreach(GameObject piece in LevelManager.instance.level.generatedTileData.hideWhenSecretFound)
		{
			piece.SetActive(false);
		}

		foreach(Wall wall in FindObjectsOfType<Wall>())
		{
			if(wall.hideWhenSecretFound)
			{
				wall.gameObject.SetActive(false);
			}
		}
	}
}
