/*
 * Finishes the level when the player enters this trigger. It plays effects scaled by coin
 * collection, brakes the player, tells LevelManager and then disables itself.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class LevelFinishArea : MonoBehaviour
{
	public AudioSource startAudioSource;
	public AudioSource endAudioSource;
	public ParticleSystem particles;
	public float timeToEnd = 1;

	public int minEmission = 10;
	public int maxEmission = 150;

	void OnTriggerEnter(Collider collider)
	{
		Player player = collider.GetComponent<Player>();
		// The enabled check ignores any entry after the first, since the component disables itself
		// below.
		if(player && enabled)
		{
			// Particle count scales with the collected coin fraction: with 10 and 150, half the
			// coins gives 80.
			int emission = Mathf.RoundToInt(Mathf.Lerp(minEmission, maxEmission, LevelManager.instance.CoinCollectionPercentage()));

			particles.maxParticles = emission;
			particles.Play();
			startAudioSource.Play();
			endAudioSource.PlayDelayed(timeToEnd);

			// Removes 90% of the player's current velocity in one step, leaving a tenth of it.
			player.rigidbody.AddForce(-player.rigidbody.velocity * 0.9f, ForceMode.VelocityChange);

			LevelManager.instance.CompleteLevel();
			enabled = false;
		}
	}
}
