/*
 * Animated hand that demonstrates the drag gesture. Start waits for the level to load, then loops
 * the hand tween and the player's line preview until the player first moves. After that, the hand
 * comes back after five seconds with no dragging, moving or level end, and it stops when the
 * player acts again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialHand : MonoBehaviour 
{
	public Image handSprite;
	public float moveTime = 1f;
	public float stayTime = .5f;

	Vector3 _originalPosition;

	/// <summary>
	/// cumTime is the time since the current move began. When it reaches moveTime + stayTime, the
	/// hand jumps back to its start, a new tween begins and the returned time is 0. With 1 and 0.5,
	/// it restarts every 1.5 s.
	/// </summary>
	void DoMove(float cumTime, out float newCumTime)
	{
		handSprite.enabled = true;
		LevelManager.instance.player.lineRenderer.enabled = true;
		if(cumTime >= moveTime + stayTime)
		{
			transform.localPosition = _originalPosition;
			LeanTween.moveLocal(gameObject, transform.localPosition - Vector3.forward * 5, moveTime).setEase(LeanTweenType.easeInOutSine);
			newCumTime = 0;
		}
		else
		{
			newCumTime = cumTime;	
		}

        // The line's endpoint follows the hand's local position with its x removed.
        LevelManager.instance.player.lineRenderer.SetPosition(1, transform.localPosition - new Vector3(transform.localPosition.x, 0, 0) );
	}

	IEnumerator Start () 
	{
		while(!LevelManager.IsLoaded()){ yield return new WaitForEndOfFrame(); }

		_originalPosition = transform.localPosition;
		LeanTween.move(gameObject, transform.position - Vector3.forward * 5, moveTime).setEase(LeanTweenType.easeInOutSine);

		float cumTime = 0f;
		// The loop ends when the player is gone, which stops the coroutine below, or when the
		// player has moved.
		while(LevelManager.instance.player != null && !LevelManager.instance.HasPlayerMoved())
		{
			DoMove(cumTime, out cumTime);

			yield return new WaitForEndOfFrame();
			cumTime += Time.deltaTime;
		}

		if(LevelManager.instance.player == null)
			yield break;

		while(true)
		{
			handSprite.enabled = false;
			while(LevelManager.instance.hasEnded || LevelManager.instance.player.dragging || LevelManager.instance.player.IsMoving())
			{
				yield return new WaitForEndOfFrame();
			}

			cumTime = 0f;
			while(cumTime < 5f)
			{
				yield return new WaitForEndOfFrame();
				cumTime += Time.deltaTime;
			}

			// Starting at a full cycle makes the first DoMove restart the motion at once.
			cumTime = moveTime + stayTime;
			while(!LevelManager.instance.hasEnded && !LevelManager.instance.player.dragging && !LevelManager.instance.player.IsMoving())
			{
				DoMove(cumTime, out cumTime);
				yield return new WaitForEndOfFrame();
				cumTime += Time.deltaTime;
			}

			// The line preview is hidden only when the loop ended because the player is moving.
			if(LevelManager.instance.player.IsMoving())
			{
				LevelManager.instance.player.lineRenderer.enabled = false;
			}
		}
	}
}
