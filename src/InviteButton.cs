/*
 * Button handler that opens the Facebook friend invite dialog through PlayerData.
 */
using UnityEngine;

public class InviteButton : MonoBehaviour 
{
	public void DoInvite ()
	{
		PlayerData.DoFacebookInviteDialog();
	}
}
