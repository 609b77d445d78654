/*
 * A two-door gate that blocks the path with its collider. It opens when enough coins are collected
 * or, if registered with a trigger, toggles on each trigger. Without a trigger, Update turns the
 * indicator toward the camera each frame and counts down remaining coins. Opening and closing
 * swing both doors with eased coroutines and switch the collider.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider))]
public class LevelGate : TriggerTarget
{
	private bool _opened = false;
	private AudioSource _audio;
	private BaseTrigger _trigger;
	private BoxCollider _collider;

	public float openTime = 0.25f;
	public int coinsToCollect = 5;
	public Text coinsLeftText;

	public Transform indicatorContainer;
	public GameObject coinIndicator;
	public GameObject buttonIndicator;

	public GameObject leftGate;
	public GameObject rightGate;

	/// <summary>
	/// Registering a trigger switches the gate to button mode. Update then returns early, so coin
	/// counting never opens it.
	/// </summary>
	public override void Register(BaseTrigger trigger)
	{
		base.Register(trigger);
		_trigger = trigger;
		coinIndicator.SetActive(false);
		buttonIndicator.SetActive(true);
	}


	public override void DoTrigger()
	{
		if(!_opened)
		{
			OpenPort();
		}
		else
		{
			ClosePort();
		}
	}

	void Awake()
	{
		_collider = GetComponent<BoxCollider>();
		_audio = GetComponent<AudioSource>();
	}

	void Update()
	{
		if(!LevelManager.IsRunning())
		{
			return;
		}

		if(_trigger)
		{
			return;
		}

		Transform cameraTransform = LevelManager.instance.panZoomCamera.transform;
		// The look target keeps the camera's horizontal position at the indicator's height, so the
		// indicator turns only around the vertical axis. The extra 180° then makes its front face
		// the camera rather than its back.
		Vector3 lookAt = cameraTransform.position + Vector3.up * (-cameraTransform.position.y + indicatorContainer.position.y);
		indicatorContainer.LookAt(lookAt, Vector3.up);
		indicatorContainer.transform.rotation *= Quaternion.Euler(0, 180, 0);

		if(!_opened)
		{
			int coinsCollected = LevelManager.instance.playerStatus.collectiblesCollected;
			// Remaining coins are clamped at zero. With 5 needed and 3 collected it shows 2; with
			// 7 collected it shows 0.
			coinsLeftText.text = Mathf.Max(coinsToCollect - coinsCollected, 0).ToString();

			if(coinsCollected >= coinsToCollect)
			{
				OpenPort();
			}
		}

	}

	void OpenPort()
	{
		_opened = true;
		// Only the gate LevelManager holds as its main gate reports the opening to the player
		// status.
		if(LevelManager.instance.levelGate == this)
		{
			LevelManager.instance.playerStatus.TriggerGateOpened();
		}

		StartCoroutine(RotateGate(leftGate.transform,
		                          leftGate.transform.rotation.eulerAngles, 
		                          new Vector3(0 , 90, 0)));
		StartCoroutine(RotateGate(rightGate.transform,
		                          rightGate.transform.rotation.eulerAngles, 
		                          new Vector3(0 , -90, 0)));
		// Disabling the collider is what lets the player through; ClosePort re-enables it.
		_collider.enabled = false;
		_audio.Play();
	}

	void ClosePort()
	{
		_opened = false;
		StartCoroutine(RotateGate(leftGate.transform,
		                          leftGate.transform.rotation.eulerAngles, 
		                          new Vector3(0 , -90, 0)));
		StartCoroutine(RotateGate(rightGate.transform,
		                          rightGate.transform.rotation.eulerAngles, 
		                          new Vector3(0 , 90, 0)));
		_collider.enabled = true;
		_audio.Play();
	}

	/// <summary>
	/// Each door starts from its rotation at call time and eases by the given change over openTime.
	/// After the loop, the exact end rotation at t = 1 is set, since frame steps rarely land on
	/// openTime exactly.
	/// </summary>
	IEnumerator RotateGate(Transform gate, Vector3 start, Vector3 change)
	{
		float cumTime = 0;
		Vector3 euler = Vector3.zero;
		while(cumTime <= openTime)
		{
			float t = cumTime/openTime;

			euler = MathUtils.EaseInOutSine(start, change, t);
			gate.rotation = Quaternion.Euler(euler);

			yield return new WaitForEndOfFrame();
			cumTime += Time.deltaTime;
		}
		gate.rotation = Quaternion.Euler(MathUtils.EaseInOutSine(start, change, 1));

	}

}
