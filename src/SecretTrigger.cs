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

		Level level = LevelManager.instance.level;
		if(level.generatedTileData.hideWhenSecretFound != null)
		{
			foreach(GameObject piece in level.generatedTileData.hideWhenSecretFound)
			{
				if(piece != null)
				{
					piece.SetActive(false);
				}
			}
		}

		foreach(Wall wall in level.GetComponentsInChildren<Wall>())
		{
			if(wall.hideWhenSecretFound)
			{
				wall.gameObject.SetActive(false);
			}
		}
	}
}
