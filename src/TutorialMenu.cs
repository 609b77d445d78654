using System;
using UnityEngine;

/// <summary>
/// Shows one tutorial at a time: one page per TutorialSystem.Tutorial, found by its index.
/// Closing it (Hide) runs the action given with the tutorial.
/// </summary>
public class TutorialMenu : Menu
{
	/// <summary>
	/// The tutorial pages, in TutorialSystem.Tutorial order.
	/// </summary>
	public GameObject[] pages;

	private Action _after;

	public void ShowTutorial(TutorialSystem.Tutorial tutorial, Action after)
	{
		for (int i = 0; i < pages.Length; i++)
			pages[i].SetActive(i == (int)tutorial);

		_after = after;
		Show();
	}

	public override void Hide()
	{
		if (!isShown)
			return;

		base.Hide();

		// Cleared first, so an action that opens another tutorial keeps its own.
		Action after = _after;
		_after = null;
		if (after != null)
			after();
	}
}
