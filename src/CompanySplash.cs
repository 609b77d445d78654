/*
 * Starts the full-screen intro movie, waits two end-of-frame points, then loads the MainMenu
 * scene.
 */
using UnityEngine;
using System.Collections;

public class CompanySplash : MonoBehaviour 
{
	IEnumerator Start()
	{
		Handheld.PlayFullScreenMovie("companyintros.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		Application.LoadLevel("MainMenu");
	}
}
