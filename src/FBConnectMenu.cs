/*
 * Hides itself and then starts either the social login or play without it.
 */
using UnityEngine;

public class FBConnectMenu : Menu 
{
	public void Connect()
	{
		Hide();
		PlayerData.ConnectToFacebook();
	}
	
	public void DontConnect()
	{
		Hide();
		PlayerData.ConnectWithoutFacebook();
	}
}
