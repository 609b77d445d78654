/*
 * Shows a pause screen that freezes game time, fades a curtain in on unscaled time and swaps the
 * in-game HUD for the social HUD, and reverses all of it on hide. Retry and MainMenu charge a life
 * once the player has moved.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : Menu
{
    public Image curtain;
    public Text levelText;
    public float pauseCurtainAlpha = 0.8f;

    public Toggle tutorialToggle;

    public override void Show()
    {
        // Stays hidden when no moves are left unless the player is still moving.
        if (LevelManager.instance.OutOfMoves() && !LevelManager.instance.player.IsMoving())
            return;

        this.tutorialToggle.isOn = TutorialSystem.AreTutorialsOn();

        // The index is zero-based, so index 0 shows Stage 1.
        this.levelText.text = "Stage " + (ApplicationManager.instance.currentLevelIndex + 1);
        AudioManager.instance.TransitionToPause (0);

        curtain.enabled = true;
        // Estimated time keeps the fade running while timeScale is 0.
        LeanTween.alpha(curtain.rectTransform, pauseCurtainAlpha, showTime).useEstimatedTime = true;
        Time.timeScale = 0f;
        MenuManager.instance.inGameHUD.Hide();
        MenuManager.instance.socialHUD.Show();
        base.Show();

        AnalyticsManager.TrackMenu("Pause");
    }

    public override void Hide()
    {
        Time.timeScale = 1f;
        AudioManager.instance.TransitionToDefault (0);

        LeanTween.alpha(curtain.rectTransform, 0, showTime).useEstimatedTime = true;
        // The curtain is disabled only after the fade-out finishes.
        LeanTween.delayedCall(showTime, () =>
        {
            curtain.enabled = false;
        });
        MenuManager.instance.inGameHUD.Show();
        MenuManager.instance.socialHUD.Hide();

        base.Hide();
    }

    public override void HideInstantly()
    {
        // Restores time and clears the curtain alpha at once, so a later Show fades in from
        // transparent.
        Time.timeScale = 1f;
        AudioManager.instance.TransitionToDefault (0);
        var c = curtain.color;
        c.a = 0;
        curtain.color = c;
        curtain.enabled = false;
        MenuManager.instance.inGameHUD.ShowInstantly();
        MenuManager.instance.socialHUD.HideInstantly();
        base.HideInstantly();
    }

    public void Retry()
    {
        // With no lives left after moving, the lives menu opens instead of reloading; a retry
        // before any move costs no life.
        if (PlayerData.GetLifeCount() == 0 && LevelManager.instance.HasPlayerMoved())
        {
            MenuManager.instance.menuLives.Open();
        }
        else
        {
            //RETRY
            this.HideInstantly();

            if (LevelManager.instance.HasPlayerMoved())
            {
                PlayerData.DecreaseLife();
                ApplicationManager.instance.ReloadLevel();
            }
            else
            {
                ApplicationManager.instance.ReloadLevel();
            }
        }
    }

    public void MainMenu()
    {
        // Leaving after at least one move costs a life.
        if (LevelManager.instance.playerStatus.moveIndex > 0)
        {
            PlayerData.DecreaseLife();
        }

        HideInstantly();
        MenuManager.instance.inGameHUD.HideInstantly();
        ApplicationManager.instance.LoadMainMenu();
    }

    public void Play()
    {
        Hide();
    }
}
