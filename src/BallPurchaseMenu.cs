/*
 * Popup that confirms buying a ball skin with gems. SetData must run before Buy: it stores the
 * skin index, swaps the preview model and fills the price and prompt texts. Buy sends the player
 * to the gem shop when they are short, and otherwise buys the skin and updates the skin menu and
 * the running level's player.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallPurchaseMenu : PopupMenu 
{
	public Transform sphereContainer;
	public Text priceText;
	public Text buyText;

	public int skinIndex;

	public override void Show ()
	{
		base.Show ();

        AnalyticsManager.TrackMenu("Ball Purchase");
	}

    public override void ShowInstantly ()
    {
        base.ShowInstantly ();

        AnalyticsManager.TrackMenu("Ball Purchase");
    }

	public void SetData(int index)
	{
		skinIndex = index;
		
		PlayerData.BallSkinData skinData = PlayerData.instance.ballSkinData[index];
		
		// Only the first child is removed, so the container should hold one preview at most.
		if(sphereContainer.childCount > 0)
		{
			Destroy(sphereContainer.GetChild(0).gameObject);
		}
		
		PlayerDecoration deco = (Instantiate(skinData.prefab.gameObject) as GameObject).GetComponent<PlayerDecoration>();
		deco.transform.SetParent(sphereContainer, false);
		deco.ChangeToUI();
		
		priceText.text = PlayerData.GetSkinPrice(index).ToString();
		buyText.text = "Buy " + skinData.name + " ball?";
	}
	
	public void Buy()
	{
		if(PlayerData.GetGemCount() < PlayerData.GetSkinPrice(skinIndex))
		{
			MenuManager.instance.menuGems.Open();
			return;
		}
		
		// If the purchase returns false, nothing changes and the popup stays open.
		if(PlayerData.TryToBuySkinWithGems(skinIndex))
		{
			Close();
			MenuManager.instance.menuSkins.DeselectCurrent();
			PlayerData.SetSelectedBallSkinIndex(skinIndex);
			MenuManager.instance.menuSkins.SetButtonUnlocked(skinIndex);
			MenuManager.instance.menuSkins.SetButtonSelected(skinIndex);

			// The player in a running level is redecorated so the new skin shows mid-level.
			if(LevelManager.IsRunning() && LevelManager.instance.player)
			{
				LevelManager.instance.player.ResetDecoration();
			}
		}
	}
}
