using System;
using UnityEngine;

/// <summary>
/// Turns Unity's mouse messages on a collider into tap events. Unity sends no mouse messages to a
/// disabled collider, so disabling tapCollider silences the events.
/// </summary>
public class TapCollider : MonoBehaviour
{
	public Collider tapCollider;

	public event Action OnTapDown;
	public event Action OnTapUp;
	/// <summary>
	/// Raised when the press is released over the same collider.
	/// </summary>
	public event Action OnTapClick;

	bool Active()
	{
		return tapCollider.enabled;
	}

	void OnMouseDown()
	{
		if(Active() && OnTapDown != null)
		{
			OnTapDown();
		}
	}

	void OnMouseUp()
	{
		if(Active() && OnTapUp != null)
		{
			OnTapUp();
		}
	}

	void OnMouseUpAsButton()
	{
		if(Active() && OnTapClick != null)
		{
			OnTapClick();
		}
	}
}
