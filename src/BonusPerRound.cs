/*
 * A serializable list of value-shot tiers, each pairing a sound, a sprite and a name with a
 * collectible threshold and an extra value.
 */
using UnityEngine;
using System;

[Serializable]
public class BonusPerRound {

	#region Structs n Enums

	[Serializable]
	public struct ValueShotSettings {
		public AudioClip sound;
		public Sprite sprite;
		public string name;
		public int triggerAmount, extra;

		public bool HasBeenMet(PlayerStatus playerStatus) {
			// The check is inclusive: with triggerAmount 3, exactly 3 collectibles this move meets
			// it.
			if (playerStatus.collectiblesThisMove >= triggerAmount) {
				return true;
			}
			return false;
		}
	}

	#endregion

	#region Public Variables

	public ValueShotSettings[] valueShots;

	#endregion

	#region Private Variables
	#endregion

	#region Core Methods
	#endregion

	#region Shared Methods
	#endregion

	#region Async Methods
	#endregion

	#region Private Methods
	#endregion

	#region Editor Only
	#endregion
}
