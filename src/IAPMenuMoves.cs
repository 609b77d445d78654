/*
 * Out-of-moves offer: the player can give up, watch an ad or spend gems. Either paid route grants
 * three extra moves, clears hasEnded so the level resumes, and swaps the social HUD back for the
 * in-game HUD. SetPrices must run before BuyLifeButton, since it fixes the gem cost charged there.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class IAPMenuMoves : Menu
{
	public AudioClip outOfMovesSound;
	public Text priceText;
	public Button adButton;

	private AudioSource _audio;
	private int _price;

	public void SetPrices (int timesBought)
	{
		// The price doubles with each purchase: 0 purchases cost 4 gems, 1 costs 8 and 2 costs 16.
		// The ad offer is shown only before the first purchase.
		_price = (int)Mathf.Pow(2, 2 + timesBought);
		priceText.text = _price.ToString();
		adButton.gameObject.SetActive(timesBought == 0);
	}

	public override void Show ()
	{
		_audio.Play();
		MenuManager.instance.inGameHUD.Hide();
		MenuManager.instance.socialHUD.Show();
		base.Show();
		LeanTween.delayedCall(showTime, delegate {
			TutorialSystem.BeginTutorial(TutorialSystem.Tutorial.FirstTimeOutOfMoves); 
		});

		AnalyticsManager.TrackMenu("IAP Moves"); 
	}

	public override void Hide ()
	{
		base.Hide();
	}

	public void GiveUp ()
	{
		LevelManager.instance.FailCompletely();
		Hide();
	}

	public void WatchAdButton ()
	{
		AdsManager.instance.ShowAdMoves(() => {
			LevelManager.instance.extraMoves += 3;
			LevelManager.instance.hasEnded = false;
			MenuManager.instance.menuMoves.HideInstantly();
			MenuManager.instance.socialHUD.Hide();
			MenuManager.instance.inGameHUD.Show();
		});
	}

	public void BuyLifeButton ()
	{
		if (!PlayerData.TryBuyMovesWithGems(_price)) {
			MenuManager.instance.menuGems.Open();
			return;
		}
			
		LevelManager.instance.extraMoves += 3;
		LevelManager.instance.hasEnded = false;
		MenuManager.instance.inGameHUD.Show();
		MenuManager.instance.socialHUD.Hide();
		HideInstantly();
	}

	void OnEnable ()
	{
		_audio = GetComponent<AudioSource>();
		_audio.clip = outOfMovesSound;
	}



}
