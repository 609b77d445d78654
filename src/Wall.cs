/*
 * When a player collides after having moved, plays the wall's sound and spawns dust at the first
 * contact point; all other collisions are ignored.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{
	public bool hideWhenSecretFound = false;

	AudioSource _audio;

	void OnEnable()
	{
		_audio = GetComponent<AudioSource>();
	}

	void OnCollisionEnter(Collision collision) 
	{ 
		Player player = collision.gameObject.GetComponent<Player>();
		if (!player || !LevelManager.instance.HasPlayerMoved()) { return; }

		if(_audio)
		{
			_audio.Play();
		}

		player.LaunchDust(collision.contacts[0].point);
	}
}
