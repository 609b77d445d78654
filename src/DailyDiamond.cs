/*
 * Map diamond that the player can pick up with a tap when PlayerData reports it uncollected. On
 * collection it hides its mesh, tweens toward the gem icon in the HUD, and then grants the gem and
 * plays the gem sound.
 */
using UnityEngine;
using System.Collections;

public class DailyDiamond : MonoBehaviour 
{
	public TapCollider tapCollider;
	public MeshRenderer meshRenderer;

	IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		if(PlayerData.DailyDiamondCollected())
		{
			gameObject.SetActive(false);
		}
		else
		{
			tapCollider.OnTapUp += OnCollect;
		}
	}

	private void OnCollect()
	{
		meshRenderer.enabled = false;

		Camera menuCam = MenuManager.instance.menuCamera;
		Camera mapCam = MainMenuManager.instance.mapCamera.GetComponent<Camera>();

		// The gem icon's screen position from the menu camera is projected into the map camera's
		// world to give the tween target.
		Vector3 screenPos = menuCam.WorldToScreenPoint(MenuManager.instance.socialHUD.gemImage.transform.position);
		Vector3 mapPos = mapCam.ScreenToWorldPoint(screenPos);
		LeanTween.move(gameObject, mapPos, 0.5f).setEase(LeanTweenType.easeInOutSine);
		// The 0.45 s callback fires just before the 0.5 s tween ends, and that is when the gem is
		// granted.
		LeanTween.delayedCall(0.45f, () => 
		{
			gameObject.SetActive(false);
			PlayerData.PickUpDailyDiamond();
			MenuManager.instance.playerStatus.PlayGemSound();
		});
	}
}
