/*
 * Serializable ball level stats and skin entries that fill the levelUpData and ballSkinData arrays
 * which PlayerData reads.
 */
using UnityEngine;

public partial class PlayerData : MonoBehaviour
{
	[System.Serializable]
	public class LevelUpData
	{
		public int coinAmount = 1000;
		public float shakeAmount = 0.5f;
		public float coinMagnetismRange;
		public float maxReleaseForce = 100.0f;
		public float minReleaseForce;
	}

	[System.Serializable]
	public class BallSkinData
	{
		public string name;
		public PlayerDecoration prefab;
	}
}
