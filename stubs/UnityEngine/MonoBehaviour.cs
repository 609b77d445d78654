// Stand-in for Unity's MonoBehaviour: the base of the game's scripts. Their message methods (Awake,
// Start, Update...) are found by name and called by the player loop in Host; coroutines run there too.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, live;

		/// <summary>Runs the routine to its first yield now; the player loop resumes it later.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (_gameObject == null || !_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		public void StopAllCoroutines() { Coroutines.StopAll(this); }
	}
}
