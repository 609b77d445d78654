using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using GameSparks.Api.Responses;

/// <summary>
/// Manager that controls all active menus in the game.
/// </summary>
public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Singleton instance of the MenuManager.
    /// </summary>
    public static MenuManager instance;

	/// <summary>
    /// Current popup in use.
	/// </summary>
    public int currentPopup;

	/// <summary>
	/// Alpha value of the popup menus.
	/// </summary>
    public float popupAlpha = 0.5f;

	/// <summary>
    /// Stack of active popups in the game.
	/// </summary>
    public PopupMenu[] popupMenuStack;

    /// <summary>
    /// The top sliding notification.
    /// </summary>
    public NotificationMenu notificationMenu;

    public FBConnectMenu fbConnectMenu;

    /// <summary>
    /// The main menu camera.
    /// </summary>
    public Camera menuCamera;

    /// <summary>
    /// Menu for the maps at the left side.
    /// </summary>
    public Menu mapMenu;
    
    /// <summary>
    /// Main menu of the game. Contains many sub-menus.
    /// </summary>
    public MainMenu mainMenu;

    /// <summary>
    /// The pause menu in the game.
    /// </summary>
    public PauseMenu pauseMenu;

    /// <summary>
    /// The menu that shows after a level is complete or failed.
    /// </summary>
    public LevelEndMenu levelEndMenu;

    /// <summary>
    /// The loading screen of the game
    /// </summary>
    public Menu loadingScreen;

    public Menu loadingScreenTransparent;
    
    /// <summary>
    /// The friends menu.
    /// </summary>
    public SocialHUD socialHUD;

    /// <summary>
    /// The popup to repurchase lives.
    /// </summary>
    public IAPMenuLives menuLives;
    
    /// <summary>
    /// The popup to repurchase moves.
    /// </summary>
    public IAPMenuMoves menuMoves;

    /// <summary>
    /// The level selection menu.
    /// </summary>
    public LevelMenu levelMenu;

    /// <summary>
    /// The gem selection menu.
    /// </summary>
    public IAPMenuGems menuGems;

    /// <summary>
    /// The skin selection menu (3D).
    /// </summary>
    public IAPMenuSkins menuSkins;

    public BallPurchaseMenu ballPurchaseMenu;

    public Menu inGameHUD;
    public PlayerStatus playerStatus;

    /// <summary>
    /// The level up menu.
    /// </summary>
    public LevelUpMenu levelUpMenu;

    public WorldCompletedMenu worldCompletedMenu;

    /// <summary>
    /// The popup after making a purchase successfuly.
    /// </summary>
    public PopupMenu purchaseSucceededMenu;

    /// <summary>
    /// The popup after failing to make a purchase.
    /// </summary>
    public PopupMenu purchaseFailedMenu;

    public NormalPurchaseMenu normalPurchaseMenu;

    /// <summary>
    /// The game tutorial.
    /// </summary>
    public TutorialMenu tutorialMenu;

    public Menu loginFailedMenu;

    /// <summary>
    /// The image for the popup curtain.
    /// </summary>
    public Image popupCurtain;

    /// <summary>
    /// The popup curtain canvas group.
    /// </summary>
    public CanvasGroup popupGroup;

    /// <summary>
    /// Sets up singletons in the scene.
    /// </summary>
    void Awake()
    {
        // The last MenuManager to wake becomes the instance.
        instance = this;
        // The capacity is fixed at 30, so pushing a 31st popup throws IndexOutOfRangeException.
        popupMenuStack = new PopupMenu[30];
        // -1 marks an empty stack with the curtain hidden.
        currentPopup = -1;
    }

    //#########################################################################################################
    // POPUP
    //#########################################################################################################

    /// <summary>
    /// Adds a popup to the stack.
    /// </summary>
    /// <param name="popup">A popup to push to the stack.</param>
    public void AddPopup(PopupMenu popup)
    {
        // Pushing the popup already on top does nothing. A popup deeper in the stack can still be
        // pushed again and appear twice.
        if (currentPopup >= 0 && popupMenuStack[currentPopup] == popup)
            return;

        // Only hide if the current popup is not this one
        if (currentPopup >= 0 && popupMenuStack[currentPopup].IsShown())
            popupMenuStack[currentPopup].Hide();

        // The current popup is no longer in use (-1), show popup curtain.
        if (currentPopup < 0)
        {
            Color temp = popupCurtain.color;
            temp.a = popupAlpha;
            LeanTween.color(popupCurtain.rectTransform, temp, 0.25f).setUseEstimatedTime(true);
            popupGroup.blocksRaycasts = true;
        }

        // The pre-increment turns -1 into slot 0 for the first popup.
        popupMenuStack[++currentPopup] = popup;
        popup.Show();
    }

    /// <summary>
    /// Adds a popup that appears instantly.
    /// </summary>
    /// <param name="popup">A popup to push to the stack.</param>
    public void AddPopupInstant(PopupMenu popup)
    {
        if (currentPopup >= 0 && popupMenuStack[currentPopup] == popup)
            return;

        if (currentPopup >= 0 && popupMenuStack[currentPopup].IsShown())
            popupMenuStack[currentPopup].HideInstantly();

        if (currentPopup < 0)
        {
            Color temp = popupCurtain.color;
            temp.a = popupAlpha;
            popupCurtain.color = temp;
            popupGroup.blocksRaycasts = true;
        }

        popupMenuStack[++currentPopup] = popup;
        popup.ShowInstantly();
    }

    /// <summary>
    /// Hides a popup that is shown. The top popup is selected.
    /// </summary>
    public void HideTopPopup()
    {
        if (currentPopup >= 0)
        {
            popupMenuStack[currentPopup].Hide();
            // The slot is cleared before the decrement, so no stale reference stays above the top.
            popupMenuStack[currentPopup--] = null;
            // The popup underneath is brought back into view.
            if (currentPopup >= 0)
                popupMenuStack[currentPopup].Show();
        }

        // No popup in the current stack, or current popup is -1.
        if (currentPopup < 0)
        {
            Color temp = popupCurtain.color;
            temp.a = 0;
            LeanTween.color(popupCurtain.rectTransform, temp, 0.25f).setUseEstimatedTime(true);
            popupGroup.blocksRaycasts = false;
        }
    }

    /// <summary>
    /// Hides a popup instantly. The top popup is selected.
    /// </summary>
    public void HideTopPopupInstant()
    {
        if (currentPopup >= 0)
        {
            popupMenuStack[currentPopup].HideInstantly();
            popupMenuStack[currentPopup--] = null;
            if (currentPopup >= 0)
                popupMenuStack[currentPopup].ShowInstantly();
        }

        // No popup in the current stack, or current popup is -1.
        if (currentPopup < 0)
        {
            // Setting the colour directly has no fade, matching the instant hide.
            Color temp = popupCurtain.color;
            temp.a = 0;
            popupCurtain.color = temp;
            popupGroup.blocksRaycasts = false;
        }
    }
}
