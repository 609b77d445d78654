/*
 * Ball skin shop laid out as a grid of skin buttons, paged by rows. Start builds a UI preview of
 * each skin inside its button. Each Show refreshes the locked or unlocked text, highlights the
 * selected skin and shows the current page. Tapping a skin opens the purchase menu if it is
 * locked, closes the shop if it is already selected, and otherwise moves the highlight and saves
 * the new choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPMenuSkins : PopupMenu
{
	public int perRow = 3;
	public int rowsShown = 3;
	public GameObject buttons;
	public Sprite deselectedSprite;
	public Sprite selectedSprite;
	public Button nextButton;
	public Button prevButton;

	private BallSkinButton[] _ballSkinButtons;
	private int _selectedSkinButtonIndex;
	private int _currentSegment;

	public override void Hide ()
	{
		base.Hide();
		// The buttons stay active until showTime has passed, so they remain visible while the menu
		// hides.
		LeanTween.delayedCall(showTime, delegate {
			buttons.SetActive(false);
		});
	}

	public override void Show ()
	{
		base.Show();
		buttons.SetActive(true);
		ActivateMenu();
		LeanTween.delayedCall(showTime, delegate {
			TutorialSystem.BeginTutorial(TutorialSystem.Tutorial.FirstTimeBallShop);
		}).setUseEstimatedTime(true);
		AnalyticsManager.TrackMenu("IAP Skins");
	}

	public void BuySkinButton (int skinIndex)
	{
		if (!PlayerData.IsSkinUnlocked(skinIndex))
		{
			MenuManager.instance.ballPurchaseMenu.SetData(skinIndex);
			MenuManager.instance.ballPurchaseMenu.Open();
			MenuManager.instance.socialHUD.Refresh();
			return;
		}
					
		if (PlayerData.GetSelectedBallSkinIndex() == skinIndex)
		{
			Close();
			return;
		}

		// This must run before the new index is stored, because DeselectCurrent reads the
		// previously selected button index.
		DeselectCurrent();
		PlayerData.SetSelectedBallSkinIndex(skinIndex);
		SetButtonSelected(skinIndex);

		// If a level is running, the player's ball is redressed at once so it shows the new skin.
		if (LevelManager.IsRunning() && LevelManager.instance.player)
			LevelManager.instance.player.ResetDecoration();
		
		MenuManager.instance.socialHUD.Refresh();
	}

	public void IncreaseSegment ()
	{
		_currentSegment++;
		SetSegmentActivated();
	}

	public void DecreaseSegment ()
	{
		_currentSegment--;
		SetSegmentActivated();
	}

	void Start ()
	{
		_ballSkinButtons = GetComponentsInChildren<BallSkinButton>();

		// Button i shows skin i, so there must be at least as many skin entries as there are child
		// buttons.
		for (int i = 0; i < _ballSkinButtons.Length; i++)
		{
			var go = Instantiate(PlayerData.GetBallSkinData(i).prefab.gameObject) as GameObject;
			go.transform.SetParent(_ballSkinButtons[i].sphereContainer, false);
			var pd = go.GetComponent<PlayerDecoration>();
			pd.ChangeToUI();
		}
		buttons.SetActive(false);
	}

	private void ActivateMenu ()
	{
		for (int i = 0; i < _ballSkinButtons.Length; i++)
		{
			if (PlayerData.IsSkinUnlocked(i))
				SetButtonUnlocked(i);
			else
				SetButtonLocked(i);
		}

		SetButtonSelected(PlayerData.GetSelectedBallSkinIndex());
		SetSegmentActivated();

		buttons.SetActive(true);

	}

	public void SetButtonUnlocked(int skinIndex)
	{
		var button = _ballSkinButtons[skinIndex];
		var data = PlayerData.instance.ballSkinData[skinIndex];
		button.nameText.text = data.name;
		button.unlockedText.text = "Already unlocked";
		button.price.SetActive(false);
	}

	private void SetButtonLocked (int skinIndex)
	{
		var button = _ballSkinButtons[skinIndex];
		var data = PlayerData.instance.ballSkinData[skinIndex];
		button.nameText.text = data.name;
		button.unlockedText.text = "Unlocked at level " + (skinIndex + 1);
		button.priceText.text = PlayerData.GetSkinPrice(skinIndex).ToString();
	}

	public void SetButtonSelected(int skinIndex)
	{
		_selectedSkinButtonIndex = skinIndex;
		var button = _ballSkinButtons[skinIndex];
		button.background.sprite = selectedSprite;
	}

	public void DeselectCurrent ()
	{
		var button = _ballSkinButtons[_selectedSkinButtonIndex];
		button.background.sprite = deselectedSprite;
	}

	private void SetSegmentActivated ()
	{
		var childCount = buttons.transform.childCount;
		var activeAmount = perRow * rowsShown;

		for (int i = 0; i < childCount; i++)
		{
			var child = buttons.transform.GetChild(i);
			// Each segment moves the page down by perRow children. With perRow 3 and rowsShown 3,
			// segment 1 shows children 3 to 11 and hides the rest.
			if (i >= _currentSegment * perRow && i < _currentSegment * perRow + activeAmount)
				child.gameObject.SetActive(true);
			else
				child.gameObject.SetActive(false);
		}

		nextButton.gameObject.SetActive(true);
		prevButton.gameObject.SetActive(true);

		// This is the last segment index. For example, 15 children in rows of 3 make 5 rows; minus
		// the 3 rows shown, segment 2 hides the next button.
		int max = childCount / perRow - rowsShown;

		if (_currentSegment == 0)
			prevButton.gameObject.SetActive(false);
		else if (_currentSegment == max)
			nextButton.gameObject.SetActive(false);

	}
		


}
