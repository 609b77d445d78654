using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple 2D menu with transition functions.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Menu : MonoBehaviour
{
    /// <summary>
    /// Determines which mode the menu moves.
    /// </summary>
    public enum Mode { MOVE, FADE }

    /// <summary>
    /// Determines where the menu will hide from.
    /// </summary>
    public enum HorizontalDirection { STATIONARY, LEFT, RIGHT }

    /// <summary>
    /// Determines where the menu will hide from.
    /// </summary>
    public enum VerticalDirection { STATIONARY, UP, DOWN }

    /// <summary>
    /// The time it will take to tween to & from its position.
    /// </summary>
    public float showTime = 1f;

    /// <summary>
    /// The extra offset to add to exit the screen if the menu is "moved."
    /// </summary>
    private const float EXTRA_OFFSET = 250f;

    /// <summary>
    /// Type of easing the menu will use.
    /// </summary>
    public LeanTweenType easing;

    /// <summary>
    /// Rect transform of the menu.
    /// </summary>
    public RectTransform rectTransform;

    /// <summary>
    /// Canvas group used to fade the menu in & out.
    /// </summary>
    public CanvasGroup canvasGroup;

    /// <summary>
    /// Whether or not the menu will show in the beginning.
    /// </summary>
    public bool showInBeginning;

    /// <summary>
    /// The mode in which the menu will be visible (i.e. move or fade).
    /// </summary>
    public Mode mode;

    /// <summary>
    /// Horizontal side of the screen the menu will show from/hide in from.
    /// </summary>
    public HorizontalDirection horizontalDirection;

    /// <summary>
    /// Vertical side of the screen the menu will show from/hide in from.
    /// </summary>
    public VerticalDirection verticalDirection;

    /// <summary>
    /// Stored position that the menu has when it shows.
    /// </summary>
    private Vector3 origPos;

    /// <summary>
    /// Stored position that the menu has when it hides.
    /// </summary>
    private Vector3 offscreenPos;

    /// <summary>
    /// Whether or not the menu is currently visible.
    /// </summary>
    public bool isShown;

    /// <summary>
    /// Returns true if this is already shown in the screen.
    /// </summary>
    /// <returns>Whether or not this is shown in the screen 100%.</returns>
    public bool IsShown()
    {
        return isShown;
    }

    /// <summary>
    /// Tweens the menu into view.
    /// </summary>
    public virtual void Show()
    {
        // Repeated calls while already shown return here, so a running tween is never restarted.
        if (isShown) return;
        
        isShown = true;
        
        switch (mode)
        {
            case Mode.MOVE:
                // Estimated time makes the tween run on real time, so menus still animate while
                // Time.timeScale is 0, such as during a pause.
                LeanTween.move(rectTransform, origPos, showTime).setEase(easing).setUseEstimatedTime(true);
                // After showTime of unscaled time the routine snaps the menu exactly onto origPos,
                // whatever the tween left behind.
                StartCoroutine(ShowRoutine());
                break;

            case Mode.FADE:
                // Hide parks a faded menu offscreen, so it has to be moved back before the alpha
                // rises or the fade would happen out of view.
                rectTransform.anchoredPosition = origPos;
                LeanTween.value(gameObject, val => canvasGroup.alpha = val, 0f, 1f, showTime).setEase(easing).setUseEstimatedTime(true);
                break;
        }
        
    }

    /// <summary>
    /// Tweens the menu offscreen.
    /// </summary>
    public virtual void Hide()
    {
        if (!isShown) return;
        
        isShown = false;
        
        switch (mode)
        {
            case Mode.MOVE:
                LeanTween.move(rectTransform, offscreenPos, showTime).setEase(easing).setUseEstimatedTime(true);
                StartCoroutine(HideRoutine());
                break;

            case Mode.FADE:
                LeanTween.value(gameObject, val => canvasGroup.alpha = val, 1f, 0f, showTime).setEase(easing).setUseEstimatedTime(true);
                // The move offscreen waits for the fade to finish, so the menu stays in place
                // while it fades and an alpha-0 panel is not left over the screen.
                LeanTween.delayedCall(showTime, () =>
                {
                    // Shown again meanwhile: it stays in place.
                    if (!isShown)
                        rectTransform.anchoredPosition = offscreenPos;
                }).setUseEstimatedTime(true);
                break;
        }
        
    }

    /// <summary>
    /// Shows the menu instantly.
    /// </summary>
    public virtual void ShowInstantly()
    {
        // Unlike Show, there is no isShown check here, so the menu is always snapped into place.
        switch (mode)
        {
            case Mode.MOVE:
                rectTransform.anchoredPosition = origPos;
                break;

            case Mode.FADE:
                rectTransform.anchoredPosition = origPos;
                canvasGroup.alpha = 1f;
                break;
        }

        isShown = true;
    }

    /// <summary>
    /// Hides the menu instantly.
    /// </summary>
    public virtual void HideInstantly()
    {
        // Like ShowInstantly, this always snaps, even when the menu is already hidden.
        isShown = false;

        switch (mode)
        {
            case Mode.MOVE:
                rectTransform.anchoredPosition = offscreenPos;
                break;

            case Mode.FADE:
                rectTransform.anchoredPosition = offscreenPos;
                canvasGroup.alpha = 0f;
                break;
        }
    }

    /// <summary>
    /// Called on Awake() of the script.
    /// </summary>
    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        rectTransform = GetComponent<RectTransform>();

        // The position laid out in the scene at Awake becomes the shown position, so moving the
        // panel later does not update it.
        origPos = rectTransform.anchoredPosition3D; 

        float x = 0; // Init x & y to 0
        float y = 0;

        switch (horizontalDirection)
        {
            case HorizontalDirection.LEFT:
                // Width 400 gives x = -400 - 250 = -650.
                x = -rectTransform.rect.width - EXTRA_OFFSET;
                break;

            case HorizontalDirection.RIGHT:
                // Width 400 on a 1080-pixel-wide screen gives x = 400 + 1080 + 250 = 1730.
                x = rectTransform.rect.width + Screen.width + EXTRA_OFFSET;
                break;

            case HorizontalDirection.STATIONARY:
                x = 0;
                break;
        }

        switch (verticalDirection)
        {
            case VerticalDirection.DOWN:
                y = -rectTransform.rect.height - Screen.height - EXTRA_OFFSET;
                break;

            case VerticalDirection.UP:
                y = rectTransform.rect.height + Screen.height + EXTRA_OFFSET;
                break;

            case VerticalDirection.STATIONARY:
                y = 0;
                break;
        }

        // With both directions STATIONARY, x and y stay 0, so a MOVE menu never leaves its shown
        // position.
        offscreenPos = origPos + new Vector3(x, y, 0);

        // A menu shown at start stays where it was placed, and its alpha is not touched.
        isShown = showInBeginning;

        if (!showInBeginning)
            rectTransform.anchoredPosition = offscreenPos;
    }

    /// <summary>
    /// Waits until show time is over to set the menu's position. Useful for overriding LeanTween.
    /// </summary>
    /// <returns>IEnumerator; Generic.</returns>
    IEnumerator ShowRoutine()
    {
        float t = 0f;
        // Time is counted unscaled to match the estimated-time tween. With showTime of 0 or less,
        // the snap happens immediately inside StartCoroutine.
        while (t < showTime)
        {
            yield return new WaitForEndOfFrame();
            t += Time.unscaledDeltaTime;
        }

        rectTransform.anchoredPosition3D = origPos;
    }

    /// <summary>
    /// Waits until show time is over to set the menu's position. Useful for overriding LeanTween.
    /// </summary>
    /// <returns>IEnumerator; Generic.</returns>
    IEnumerator HideRoutine()
    {
        float t = 0f;
        while (t < showTime)
        {
            yield return new WaitForEndOfFrame();
            t += Time.unscaledDeltaTime;
        }

        rectTransform.anchoredPosition3D = offscreenPos;
    }
}
