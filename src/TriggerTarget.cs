/*
 * Base class whose empty virtual hooks are called by triggers; subclasses override Register and
 * DoTrigger.
 */
using UnityEngine;

public class TriggerTarget : MonoBehaviour 
{
	public virtual void Register(BaseTrigger trigger)
	{
	}
	public virtual void DoTrigger(){}
}
