/*
 * Exposes an onDoTrigger callback for other code to assign and invoke.
 */
using UnityEngine;
using System;

public class BaseTrigger : MonoBehaviour {

	public Action onDoTrigger;
}
