using UnityEngine;

/// <summary>
/// The menu shown on the first visit to the main menu scene.
/// </summary>
public class MainMenu : Menu
{
	/// <summary>
	/// Set once the menu has been shown and left, so later visits to the map go straight to the
	/// level the player returns from.
	/// </summary>
	public bool alreadyShown;

	public override void Hide()
	{
		if (isShown)
			alreadyShown = true;

		base.Hide();
	}

	public override void HideInstantly()
	{
		if (isShown)
			alreadyShown = true;

		base.HideInstantly();
	}
}
