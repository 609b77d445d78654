using Example;
using UnityEngine;
using Xunit;

/// <summary>The level's PanZoomCamera and the map's MapCamera.</summary>
public class CameraTests : GameTest
{
	static PanZoomCamera Cam { get { return LevelManager.instance.panZoomCamera; } }

	static void Near(float expected, float actual, float tol = 0.05f)
	{
		Assert.InRange(actual, expected - tol, expected + tol);
	}

	/// <summary>The example's touch command ("X Y" pairs, none lifts the fingers), then one frame.</summary>
	static void Frame(string fingers = "")
	{
		Program.Run("touch " + fingers);
		Host.Frame();
	}

	static void Level()
	{
		ToMap();
		PlayLevel(0);
		Wait(3);
	}

	[Fact]
	public void LevelCamera()
	{
		ToMap();
		Tap("LevelButton0");
		Wait(1);
		Tap("LevelButton0");
		Wait(1);
		// The round trip runs along the camera spline, from (50, 0, 40) to (10, 0, 10).
		Assert.Equal(new Vector3(50, 0, 40), Cam.GetTarget());
		Wait(3);
		Assert.InRange(Cam.GetTarget().x, 11, 49);
		Wait(4);
		Vector3 ball = LevelManager.instance.player.transform.position;
		Assert.Equal(ball + new Vector3(0, 0, 2), Cam.GetTarget());
		Assert.Equal(Cam.minDistBeginning, Cam.currentDistance);

		Application.isEditor = true;
		Input.SetMouse(new Vector3(540, 960, 0), false);
		Input.mouseScrollDelta = new Vector2(0, 1);
		Host.Frame();
		Assert.InRange(Cam.currentDistance, Cam.minDist, Cam.minDistBeginning - 1);
		Input.SetMouse(new Vector3(540, 960, 0), true);
		Host.Frame();
		Assert.Equal(ball + new Vector3(0, 0, 2), Cam.GetTarget());
		Input.SetMouse(new Vector3(0, 960, 0), true);
		Host.Frame();
		Assert.Equal(LevelManager.instance.level.bounds.max.x, Cam.GetTarget().x);
		Input.SetMouse(new Vector3(0, 960, 0), false);

		Send("FinishArea", "OnTriggerEnter", "Player");
		Quaternion before = Cam.transform.rotation;
		Wait(3);
		ball = LevelManager.instance.player.transform.position;
		Vector3 look = (ball - Cam.transform.position).normalized;
		Near(1f, Vector3.Dot(look, Cam.transform.forward), 0.001f);
		Assert.NotEqual(before.eulerAngles.y, Cam.transform.rotation.eulerAngles.y);

		// A level without a camera spline skips the round trip and goes on at once.
		LevelManager.instance.level.cameraSpline = null;
		bool after = false;
		Cam.StartLevelRoundTrip(() => after = true);
		Assert.True(after);
		NoErrors();
	}

	[Fact]
	public void PinchAndPan()
	{
		Level();
		float d = Cam.currentDistance;
		Frame("440 960 640 960");
		Frame("430 960 650 960");
		Assert.InRange(Cam.currentDistance, Cam.minDist + 1, d - 1);
		d = Cam.currentDistance;
		Frame("440 960 640 960");
		Assert.InRange(Cam.currentDistance, d + 1, Cam.maxDist);
		Frame();
		// Long enough after the lift that the next touch is no second tap.
		Wait(0.5f);
		Vector3 target = Cam.GetTarget();
		Frame("540 960");
		Frame("550 960");
		Assert.True(Cam.GetTarget().x < target.x - 1);
		Near(target.z, Cam.GetTarget().z);
		Frame();
	}

	[Fact]
	public void DoubleTapSnapsToFartherLimit()
	{
		Level();
		DoubleTap();
		Assert.Equal(2, Input.GetTouch(0).tapCount);
		Assert.Equal(Cam.minDist, Cam.currentDistance);
		Frame("540 960");
		Assert.Equal(Cam.minDist, Cam.currentDistance);
		Frame();
		Wait(0.5f);
		DoubleTap();
		Assert.Equal(Cam.maxDist, Cam.currentDistance);
	}

	/// <summary>Touch, lift, and touch again 2 frames later, near the same spot.</summary>
	static void DoubleTap()
	{
		Frame("540 960");
		Frame();
		Frame("545 960");
	}

	[Fact]
	public void DragShakesAndZoomsOutAtBorder()
	{
		Level();
		Player p = LevelManager.instance.player;
		Vector3 ball = Camera.main.WorldToScreenPoint(p.transform.position);
		Vector3 pos = Cam.transform.position;
		float d = Cam.currentDistance;
		Input.SetMouse(ball, true);
		Send("PlayerTap", "OnMouseDown");
		// Below shakeStartAt (5) the camera holds still, beyond it it shakes on x and z.
		Assert.Equal(0f, Hold(p, 4f, pos));
		Assert.InRange(Hold(p, 6.5f, pos), 0.01f, 10f);
		Near(pos.y, Cam.transform.position.y, 0.001f);
		Assert.Equal(d, Cam.currentDistance);
		Input.SetMouse(new Vector3(20, ball.y, 0), true);
		Wait(1);
		Near(d + 10, Cam.currentDistance, 0.2f);
	}

	/// <summary>Holds the drag at dist behind the ball for 10 frames; the camera's largest offset from pos.</summary>
	static float Hold(Player p, float dist, Vector3 pos)
	{
		Input.SetMouse(Camera.main.WorldToScreenPoint(p.transform.position + new Vector3(0, 0, -dist)), true);
		float most = 0;
		for (int i = 0; i < 10; i++)
		{
			Host.Frame();
			most = Mathf.Max(most, (Cam.transform.position - pos).magnitude);
		}
		return most;
	}

	[Fact]
	public void MapCameraPanAndTarget()
	{
		PlayerData.SetLastLevelUnlocked(3);
		PlayerData.SetLastLevelPlayed(3);
		ToMap();
		Wait(1);
		LevelButton[] buttons = MainMenuManager.instance.levelButtonSpawner.levelButtons;
		Assert.Equal(buttons[3].transform.position.z, MapTarget().z, 1);

		Application.isEditor = true;
		Input.SetMouse(new Vector3(540, 960, 0), false);
		Host.Frame();
		Input.SetMouse(new Vector3(540, 960, 0), true);
		Host.Frame();
		Input.SetMouse(new Vector3(540, 768, 0), true);
		Host.Frame();
		Input.SetMouse(new Vector3(540, 768, 0), false);
		Wait(2);
		// A tenth of the screen at pan speed 8 (distance 40 of 10-50).
		Assert.Equal(buttons[3].transform.position.z + 0.8f, MapTarget().z, 1);
		NoErrors();
	}

	[Fact]
	public void MapCameraFollowsFingerUntilItStops()
	{
		ToMap();
		Wait(1);
		float x = MapTarget().x;
		Frame("540 960");
		Frame("432 960");
		// Held still for a second: deltaPosition is zero again, so the pan stops at a tenth of the screen.
		Wait(1);
		Assert.Equal(Vector2.zero, Input.GetTouch(0).deltaPosition);
		Frame();
		Wait(2);
		Assert.Equal(x + 0.8f, MapTarget().x, 1);
		NoErrors();
	}

	/// <summary>The map camera's look-at point, once it has caught up with it.</summary>
	static Vector3 MapTarget()
	{
		MapCamera cam = MapCamera.instance;
		return cam.transform.position + cam.transform.rotation * new Vector3(0, 0, cam.currentDistance);
	}
}
