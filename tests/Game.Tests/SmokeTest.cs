using Xunit;
using UnityEngine;
public class SmokeTest : GameTest
{
	[Fact]
	public void PlaysLevel()
	{
		ToMap();
		PlayLevel(0);
		Drag(0, -300);
		Wait(1);
		Send("Coin1", "OnTriggerEnter", "Player");
		Send("FinishArea", "OnTriggerEnter", "Player");
		Wait(8);
		Assert.True(MenuManager.instance.levelEndMenu.IsShown());
		NoErrors();
	}
}
