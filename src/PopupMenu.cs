using UnityEngine;

/// <summary>
/// A menu that opens and closes through MenuManager's popup stack, so a new popup hides the one
/// under it and closing it brings that one back.
/// </summary>
public class PopupMenu : Menu
{
	/// <summary>
	/// Pushes this popup onto the stack and shows it.
	/// </summary>
	public void Open()
	{
		MenuManager.instance.AddPopup(this);
	}

	/// <summary>
	/// Hides the top popup (this one, when it is open) and shows the one beneath.
	/// </summary>
	public void Close()
	{
		MenuManager.instance.HideTopPopup();
	}

	/// <summary>
	/// Like Close, without the transition.
	/// </summary>
	public void CloseInstantly()
	{
		MenuManager.instance.HideTopPopupInstant();
	}
}
