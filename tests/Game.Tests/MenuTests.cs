/*
 * Checks menus, tutorials, achievements and analytics against the running game. It covers the
 * popup stack and its curtain, slide and fade animations while time is paused, when tutorials show
 * and are marked seen, which world achievements are posted, and which analytics events go out.
 * Events counts sent analytics events that match a name and one payload entry. The Play Games user
 * and the posted achievements are set and read through static members of PlayGamesPlatform.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;
using T = TutorialSystem.Tutorial;

public class MenuTests : GameTest
{
	static int Events(string name, string key, object value)
	{
		// Equals compares against the boxed value, so the logged entry must hold the same type: an
		// int 19 does not equal a long 19.
		return Analytics.sentEvents.Count(e => e.Key == name && e.Value[key].Equals(value));
	}

	[Fact]
	public void PopupStackWithCurtain()
	{
		ToMap();
		MenuManager mm = MenuManager.instance;
		// Time scale stays 0 from here on, yet popups still open and close within the half-second
		// waits.
		Time.timeScale = 0;
		Tap("LevelButton0");
		Wait(0.5f);
		Assert.True(mm.levelMenu.IsShown());
		Assert.Equal(mm.popupAlpha, mm.popupCurtain.color.a, 0.001);
		Assert.True(mm.popupGroup.blocksRaycasts);

		// Opening the gem shop on top hides the level menu. Opening it again pushes nothing, so
		// currentPopup stays 1.
		Call("IAPMenuGems", "Open");
		Assert.False(mm.levelMenu.IsShown());
		Assert.True(mm.menuGems.IsShown());
		Call("IAPMenuGems", "Open");
		Assert.Equal(1, mm.currentPopup);

		// Closing the top popup brings the level menu back with the curtain still up. Closing that
		// one too drops the curtain and stops it blocking raycasts.
		Call("IAPMenuGems", "Close");
		Wait(0.5f);
		Assert.False(mm.menuGems.IsShown());
		Assert.True(mm.levelMenu.IsShown());
		Assert.Equal(mm.popupAlpha, mm.popupCurtain.color.a, 0.001);

		Call("LevelMenu", "Close");
		Wait(0.5f);
		Assert.False(mm.levelMenu.IsShown());
		Assert.Equal(0f, mm.popupCurtain.color.a);
		Assert.False(mm.popupGroup.blocksRaycasts);

		Call("IAPMenuLives", "Open");
		Wait(0.5f);
		// Closing instantly skips the animation: the curtain is at 0 and currentPopup is back to
		// -1 at once.
		Call("IAPMenuLives", "CloseInstantly");
		Assert.False(mm.menuLives.IsShown());
		Assert.Equal(0f, mm.popupCurtain.color.a);
		Assert.Equal(-1, mm.currentPopup);
		NoErrors();
	}

	[Fact]
	public void MoveAndFadeMenusRunWhilePaused()
	{
		Wait(3);
		// A popup slides up from below the screen; a screen fades, parked below while hidden.
		Menu move = MenuManager.instance.loginFailedMenu, fade = MenuManager.instance.mapMenu;
		Vector3 home = Vector3.zero, below = new Vector3(0, -3570, 0), down = new Vector3(0, -4090, 0);
		Assert.Equal(below, move.rectTransform.anchoredPosition3D);
		Assert.Equal(down, fade.rectTransform.anchoredPosition3D);

		Time.timeScale = 0;
		move.Show();
		fade.Show();
		// A fading screen jumps home as soon as Show is called, and only its alpha animates. When
		// hidden, it stays home until alpha reaches 0 and then parks at -4090.
		Assert.Equal(home, fade.rectTransform.anchoredPosition3D);
		// Halfway through, at 0.2 s, the sliding popup is at -1785 (half of -3570) and the fading
		// screen is at alpha 0.5. By 0.45 s both animations are done.
		Wait(0.2f);
		Assert.Equal(-1785, move.rectTransform.anchoredPosition.y, 1);
		Assert.Equal(0.5, fade.canvasGroup.alpha, 0.01);
		Wait(0.25f);
		Assert.Equal(home, move.rectTransform.anchoredPosition3D);
		Assert.Equal(1f, fade.canvasGroup.alpha);

		move.Hide();
		fade.Hide();
		Wait(0.2f);
		Assert.Equal(home, fade.rectTransform.anchoredPosition3D);
		Assert.Equal(0.5, fade.canvasGroup.alpha, 0.01);
		Wait(0.25f);
		Assert.Equal(below, move.rectTransform.anchoredPosition3D);
		Assert.Equal(down, fade.rectTransform.anchoredPosition3D);
		Assert.Equal(0f, fade.canvasGroup.alpha);

		move.ShowInstantly();
		fade.ShowInstantly();
		Assert.True(move.IsShown() && fade.IsShown());
		Assert.Equal(home, move.rectTransform.anchoredPosition3D);
		Assert.Equal(1f, fade.canvasGroup.alpha);
		fade.HideInstantly();
		Assert.Equal(down, fade.rectTransform.anchoredPosition3D);
		Assert.Equal(0f, fade.canvasGroup.alpha);

		// Shown again while it fades out, it stays in place.
		fade.Show();
		Wait(0.45f);
		fade.Hide();
		Wait(0.2f);
		fade.Show();
		Wait(0.45f);
		Assert.Equal(home, fade.rectTransform.anchoredPosition3D);
		Assert.Equal(1f, fade.canvasGroup.alpha);
		NoErrors();
	}

	[Fact]
	public void FirstTimeTutorialShownOnceThenSeen()
	{
		ToMap();
		TutorialMenu tut = MenuManager.instance.tutorialMenu;
		// The first time the ball shop opens, its tutorial comes up after a delay with only the
		// FirstTimeBallShop page active, and is marked seen at once. A later open shows nothing.
		Call("IAPMenuSkins", "Open");
		Wait(1.2f);
		Assert.True(tut.IsShown());
		Assert.True(tut.pages[(int)T.FirstTimeBallShop].activeSelf);
		Assert.Equal(1, tut.pages.Count(p => p.activeSelf));
		Assert.True(PlayerData.IsTutorialSeen(T.FirstTimeBallShop));

		Call("TutorialMenu", "Hide");
		Call("IAPMenuSkins", "Close");
		Wait(1);
		Call("IAPMenuSkins", "Open");
		Wait(1.2f);
		Assert.False(tut.IsShown());
		NoErrors();
	}

	[Fact]
	public void TutorialToggleAndAfterAction()
	{
		Wait(3);
		TutorialMenu tut = MenuManager.instance.tutorialMenu;
		Toggle toggle = MenuManager.instance.pauseMenu.tutorialToggle;
		int ran = 0;
		// With the pause menu's tutorial toggle off, BeginTutorial runs the follow-up action at
		// once, shows nothing and leaves the tutorial unseen.
		toggle.isOn = false;
		Assert.False(TutorialSystem.AreTutorialsOn());
		TutorialSystem.BeginTutorial(T.World2, () => ran++);
		Assert.Equal(1, ran);
		Assert.False(tut.IsShown());
		Assert.False(PlayerData.IsTutorialSeen(T.World2));

		toggle.isOn = true;
		// With the toggle on, the action waits until the tutorial is hidden. Once the tutorial is
		// seen, a later call runs the action at once without showing it.
		TutorialSystem.BeginTutorial(T.World2, () => ran++);
		Assert.True(tut.IsShown());
		Assert.Equal(1, ran);
		tut.Hide();
		Assert.Equal(2, ran);
		Wait(1.2f);
		TutorialSystem.BeginTutorial(T.World2, () => ran++);
		Assert.Equal(3, ran);
		Assert.False(tut.IsShown());

		// Turning the toggle off and on again leaves World2 unseen again.
		toggle.isOn = false;
		toggle.isOn = true;
		Assert.False(PlayerData.IsTutorialSeen(T.World2));
	}

	[Fact]
	public void TutorialHandHintsUntilTheBallMoves()
	{
		ToMap();
		PlayLevel(0);
		GameObject go = Find("TutorialHand");
		Image sprite = go.GetComponent<TutorialHand>().handSprite;
		Assert.True(sprite.enabled);
		// Each 1.5-second round the hand slides 5 units back from the ball, stays, then starts over.
		float min = 0, max = -5;
		// Frames run for 1.6 s, a little over one round, tracking the lowest and highest z. min
		// starts at 0 and max at -5, so the hand itself must reach each bound.
		for (float t = 0; t < 1.6f; t += Time.deltaTime)
		{
			Host.Frame();
			min = Mathf.Min(min, go.transform.localPosition.z);
			max = Mathf.Max(max, go.transform.localPosition.z);
		}
		Assert.Equal(-5, min, 0.01);
		Assert.True(max > -0.5f);

		// Once the ball is launched, the hand sprite is off within 0.2 s.
		Drag(0, -300);
		Wait(0.2f);
		Assert.False(sprite.enabled);
		NoErrors();
	}

	[Fact]
	public void NewWorldReportsAchievementAndLevelEvents()
	{
		PlayGamesPlatform.TestUserId = "g1";
		// Level index 19 is played and finished. That sends one levelStarted event with level 19
		// and posts only the world-one achievement, at 100.
		PlayerData.SetLastLevelUnlocked(19);
		ToMap();
		PlayLevel(19);
		Assert.Equal(1, Events("levelStarted", "level", 19));
		Drag(0, -300);
		Wait(1);
		Send("FinishArea", "OnTriggerEnter", "Player");
		Wait(8);
		Assert.Equal(100, PlayGamesPlatform.Achievements["ACHIEVEMENT_ID_WORLD1"]);
		Assert.Single(PlayGamesPlatform.Achievements);
		NoErrors();
	}

	[Fact]
	public void AchievementsOnlyWhenUnlockAdvances()
	{
		PlayGamesPlatform.TestUserId = "g1";
		Wait(3);
		// Completing level 59 posts the first three world achievements. Completing 40 or 59 again
		// posts none because the unlock does not advance, while 79 posts all four world
		// achievements anew.
		PlayerData.PostLevelCompleted(59);
		Assert.Equal(new[] { "ACHIEVEMENT_ID_WORLD1", "ACHIEVEMENT_ID_WORLD2", "ACHIEVEMENT_ID_WORLD3" }, PlayGamesPlatform.Achievements.Keys.OrderBy(k => k));
		PlayGamesPlatform.Achievements.Clear();
		PlayerData.PostLevelCompleted(40);
		PlayerData.PostLevelCompleted(59);
		Assert.Empty(PlayGamesPlatform.Achievements);
		PlayerData.PostLevelCompleted(79);
		Assert.Equal(4, PlayGamesPlatform.Achievements.Count);
	}

	[Fact]
	public void AnalyticsForMenusAndRewardedAds()
	{
		ToMap();
		// Two gem ads are shown: the first with the result left as is, the second skipped. Only
		// one adWatched event for gems goes out, alongside one menuOpened event for the gem shop.
		Call("IAPMenuGems", "Open");
		AdsManager.instance.ShowAdGems();
		UnityEngine.Advertisements.Advertisement.TestResult = UnityEngine.Advertisements.ShowResult.Skipped;
		AdsManager.instance.ShowAdGems();
		Wait(0.5f);
		Assert.Equal(1, Events("menuOpened", "menu", "IAP Gems"));
		Assert.Equal(1, Events("adWatched", "reward", "gems"));
		NoErrors();
	}
}
