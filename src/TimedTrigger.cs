/*
 * Registers with the TriggerTarget on the same object, fires it after firstTime seconds, and then
 * fires it every time seconds until the target is destroyed.
 */
using UnityEngine;
using System.Collections;

public class TimedTrigger : BaseTrigger 
{
	public float firstTime = 1f;
	public float time = 1f;
	
	IEnumerator Start() 
	{
		TriggerTarget target = GetComponent<TriggerTarget>();
		target.Register(this);
		yield return new WaitForSeconds(firstTime);
		
		while(target != null)
		{
			target.DoTrigger();
			yield return new WaitForSeconds(time);
		}
	}
}
