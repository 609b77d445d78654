using UnityEngine;

/// <summary>
/// Sits on the ball and pulls uncollected coins within range towards it while the ball is affected
/// by magnets. Ranges are measured as distances each frame; a coin that reaches the ball is
/// collected.
/// </summary>
public class CoinMagnet : MonoBehaviour
{
	public float pullSpeed = 20f;

	float _range;
	Player _player;

	public void SetRange(float range)
	{
		_range = range;
	}

	void Awake()
	{
		_player = GetComponentInParent<Player>();
	}

	void Update()
	{
		if(!LevelManager.IsRunning() || !_player.affectedByMagnets)
		{
			return;
		}

		Vector3 ballPos = _player.transform.position;
		float step = pullSpeed * Time.deltaTime;
		foreach(Collectible coin in LevelManager.instance.collectibles)
		{
			if(coin.collected)
			{
				continue;
			}

			Vector3 diff = ballPos - coin.transform.position;
			float dist = diff.magnitude;
			if(dist > _range)
			{
				continue;
			}

			if(dist <= step + _player.mainCollider.radius)
			{
				coin.transform.position = ballPos;
				coin.Collect();
			}
			else
			{
				coin.transform.position += diff / dist * step;
			}
		}
	}
}
