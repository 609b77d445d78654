using UnityEngine;

/// <summary>
/// Asks the player whether to receive notifications; either answer is kept and the menu hides.
/// </summary>
public class NotificationMenu : Menu
{
	public void ReceiveNotifications()
	{
		PlayerData.SetReceiveNotifications(true);
		Hide();
	}

	public void DontReceiveNotifications()
	{
		PlayerData.SetReceiveNotifications(false);
		Hide();
	}
}
