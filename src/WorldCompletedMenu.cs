/*
 * World-complete screen. Show sets the world's name and background, then starts that world's
 * tutorial after the show time. ClaimReward gives one gem, plays the gem sound and hides the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldCompletedMenu : Menu 
{
	public Image bgImage;
	public Sprite[] worldBgs;
	public Text completedText;

	public void ClaimReward()
	{
		MenuManager.instance.playerStatus.PlayGemSound();
		PlayerData.StoreAssets.GEM_CURRENCY.Give(1);
		Hide();
	}

	public override void Show ()
	{
		int worldIndex = ApplicationManager.instance.GetCurrentWorldIndex();
		
		completedText.text = ApplicationManager.instance.GetWorldName(worldIndex) + " COMPLETED!";
		// Indices above 2 reuse the third background, and negative ones use the first.
		bgImage.sprite = worldBgs[Mathf.Clamp(worldIndex, 0, 2)];

		base.Show();

		TutorialSystem.Tutorial tut = TutorialSystem.GetTutorialForWorld(worldIndex);
		LeanTween.delayedCall(showTime, ()=> 
		{
			TutorialSystem.BeginTutorial(tut, null);
		});
	}
}
