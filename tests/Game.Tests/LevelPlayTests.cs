/*
 * Drives whole levels through the running game and checks the ball's launch physics, move
 * counting, coin combos and bonuses, slow motion, magnets, fire effects and the level's walls,
 * gates, teleports, traps, finish and secret room. Each fact starts with Play, which goes to the
 * map, can add coins first and then loads a level. Moves are made with Launch, which turns a
 * world-space offset into a screen drag. Coins and Enter fake trigger hits instead of steering the
 * ball into them. Waits of about six seconds let a move end before its end-of-move results are
 * read. P and S are read through the level manager on every use, so they follow whatever level is
 * loaded.
 */
using Example;
using UnityEngine;
using Xunit;

/// <summary>Aim and launch, coins, level objects.</summary>
public class LevelPlayTests : GameTest
{
	static Player P { get { return LevelManager.instance.player; } }
	static PlayerStatus S { get { return LevelManager.instance.playerStatus; } }

	/// <summary>Plays a level and lets the camera's round trip end.</summary>
	static void Play(int level, int coins = 0)
	{
		ToMap();
		// Coins are added before the level loads. ReleaseCappedAndByBallLevel adds 20 and expects
		// ball level index 1, and MagnetPullsCoinsInRange adds 100.
		if (coins > 0)
			PlayerData.AddCoins(coins);
		if (level == 0)
			PlayLevel(0);
		else
		{
			// Other levels load directly and get six seconds to come up. The three-second wait
			// below then applies to every level.
			ApplicationManager.instance.LoadLevel(level);
			Wait(6);
		}
		Wait(3);
	}

	/// <summary>Drags from the ball to the point at offset on its plane and releases.</summary>
	static void Launch(Vector3 offset)
	{
		Vector3 b = P.transform.position;
		// The drag is the screen-space difference between the ball and the ball plus offset, so it
		// follows the camera's angle and zoom. A backward offset such as z -3.75 launches the ball
		// forward, which AimAndLaunch shows as positive z velocity.
		Vector3 d = Camera.main.WorldToScreenPoint(b + offset) - Camera.main.WorldToScreenPoint(b);
		Drag(d.x, d.y);
	}

	/// <summary>
	/// Fakes a pickup of each named coin (Coin1, Coin2 and so on) in the given order by sending
	/// OnTriggerEnter with the Player object.
	/// </summary>
	static void Coins(params int[] n)
	{
		foreach (int i in n)
			Send("Coin" + i, "OnTriggerEnter", "Player");
	}

	/// <summary>
	/// Passes when actual lies within tol of expected, bounds included. The tolerance is 0.05
	/// unless a wider one is given.
	/// </summary>
	static void Near(float expected, float actual, float tol = 0.05f)
	{
		Assert.InRange(actual, expected - tol, expected + tol);
	}

	/// <summary>
	/// Sends the message to the component's game object with the player's main collider as
	/// argument, as a physics trigger would report the ball.
	/// </summary>
	static void Enter(Component c, string message = "OnTriggerEnter")
	{
		c.gameObject.SendMessage(message, P.mainCollider);
	}

	[Fact]
	public void AimAndLaunch()
	{
		Play(0);
		Vector3 start = P.transform.position;
		Launch(new Vector3(0, 0, -3.75f));
		// A single launch spends exactly one move.
		Assert.Equal(1, S.moveIndex);
		// Half of maxDragDistance with max force 100: 10^1.5 - 10 + 5.
		Near(26.62f, P.rigidbody.velocity.z);
		Near(0f, P.rigidbody.velocity.x);
		// Six seconds are enough for this launch to stop. By then the ball has gone more than 20
		// units forward, drag is back to normalDrag, the camera target sits on the ball and the
		// roll sound is off.
		Wait(6);
		Assert.False(P.IsMoving());
		Assert.True(P.transform.position.z > start.z + 20);
		Assert.Equal(P.normalDrag, P.rigidbody.drag);
		Near(0f, (P.transform.position - LevelManager.instance.panZoomCamera.GetTarget()).magnitude);
		Assert.False(P.rollAudio.isPlaying);
		NoErrors();
	}

	[Fact]
	public void ReleaseCappedAndByBallLevel()
	{
		Play(0, 20);
		Assert.Equal(1, PlayerData.GetBallLevelIndex());
		// A 10-unit pull, well past the drag limit, gives a speed of 110 (within 0.1) at ball
		// level index 1. That is above the maximum force of 100 used in AimAndLaunch.
		Launch(new Vector3(0, 0, -10f));
		Near(110f, P.rigidbody.velocity.magnitude, 0.1f);
	}

	[Fact]
	public void ShortDragAndStaleDragGiveMoveBack()
	{
		Play(0);
		// A 0.3-unit pull is too short to launch: the move is handed back, the aim line is hidden
		// and the ball keeps zero velocity.
		Launch(new Vector3(0, 0, -0.3f));
		Assert.Equal(0, S.moveIndex);
		Assert.False(P.dragging);
		Assert.False(P.directionLineRenderer.enabled);
		Assert.Equal(Vector3.zero, P.rigidbody.velocity);
		// Pressed again within half a second: the earlier release's timer ends the drag, the release subtracts.
		Send("PlayerTap", "OnMouseDown");
		Assert.Equal(1, S.moveIndex);
		Wait(0.6f);
		Assert.False(P.dragging);
		Send("PlayerTap", "OnMouseUp");
		Assert.Equal(0, S.moveIndex);
		Assert.False(P.IsMoving());
		// In super mode a press counts no move, so a short drag gives none back.
		LevelManager.instance.superModeActive = true;
		Launch(new Vector3(0, 0, -0.3f));
		Assert.Equal(0, S.moveIndex);
	}

	[Fact]
	public void RefusedPressGivesNoMoveBack()
	{
		Play(0);
		// With only one move allowed, the second press is refused: moveIndex stays at 1, the
		// launch that follows leaves the ball still, and the moves menu opens instead.
		LevelManager.instance.level.moveCount = 1;
		Launch(new Vector3(0, 0, -3.75f));
		Wait(6);
		Tap("PlayerTap");
		Assert.Equal(1, S.moveIndex);
		Launch(new Vector3(0, 0, -3.75f));
		Assert.False(P.IsMoving());
		Assert.True(MenuManager.instance.menuMoves.IsShown());
	}

	[Fact]
	public void CollectCoins()
	{
		Play(0);
		Launch(new Vector3(0, 0, -3.75f));
		// Kept before pickup so that its active state can be checked afterwards.
		GameObject coin = Find("Coin1");
		Coins(1, 2, 3);
		Assert.False(coin.activeSelf);
		Assert.Equal(3, S.collectiblesThisMove);
		// Three coins in one move give a bonus of 500 once the move ends, and the combo shows
		// digit 3.
		Wait(6);
		Assert.Equal(500, S.bonusScore);
		Assert.True(S.comboText.comboImage.enabled);
		Assert.Same(S.digitSprites[3], S.comboText.firstDigit.sprite);
		// The second move collects one coin. The per-move count restarts at 1 while the level
		// total reaches 4, and the bonus stays 500, so a single coin adds nothing.
		Launch(new Vector3(0, 0, 3.75f));
		Coins(4);
		Assert.Equal(1, S.collectiblesThisMove);
		Assert.Equal(4, S.collectiblesCollected);
		Wait(6);
		Assert.Equal(500, S.bonusScore);
		NoErrors();
	}

	[Fact]
	public void ValueShotTiers()
	{
		Play(0);
		Launch(new Vector3(0, 0, -3.75f));
		// Tiers are read while the move is still under way: 2 coins give NICE, 3 give GREAT and 5
		// give AMAZING.
		Coins(1, 2);
		Assert.Equal("NICE", S.CurrentValueShot().name);
		Coins(3);
		Assert.Equal("GREAT", S.CurrentValueShot().name);
		Coins(4, 5);
		Assert.Equal("AMAZING", S.CurrentValueShot().name);
		// Setting 12 directly gives a tier whose triggerAmount is 0. At move end that count yields
		// a 2500 bonus and a two-digit combo drawn as 1 then 2, with the second digit enabled.
		S.collectiblesThisMove = 12;
		Assert.Equal(0, S.CurrentValueShot().triggerAmount);
		Wait(6);
		Assert.Equal(2500, S.bonusScore);
		Assert.Same(S.digitSprites[1], S.comboText.firstDigit.sprite);
		Assert.Same(S.digitSprites[2], S.comboText.secondDigit.sprite);
		Assert.True(S.comboText.secondDigit.enabled);
	}

	[Fact]
	public void TeleportedMoveEndsOnce()
	{
		Play(1);
		Launch(new Vector3(0, 0, -3.75f));
		Coins(1, 2, 3);
		// Teleporting mid-move after three coins still pays the three-coin bonus of 500, the same
		// as CollectCoins, so the move ended only once.
		Send("TeleportA", "OnTriggerEnter", "Player");
		Wait(10);
		Assert.False(P.IsMoving());
		Assert.Equal(500, S.bonusScore);
	}

	[Fact]
	public void SlowMotionOneCoinShort()
	{
		Play(0);
		PanZoomCamera cam = LevelManager.instance.panZoomCamera;
		// The camera distance before the move, used to compare the zoom during slow motion and
		// after it.
		float dist = cam.currentDistance;
		Launch(new Vector3(0, 0, -3.75f));
		Coins(1);
		// Coin3 hits the last-collectible detector while two coins are still left, and time keeps
		// its normal speed.
		Send("LastCollectibleDetector", "OnTriggerEnter", "Coin3");
		Wait(0.2f);
		Assert.Equal(1f, Time.timeScale);
		// Now one coin short, time slows to between 0.2 and 0.9, the camera closes in and its
		// target leaves the ball.
		Coins(2);
		Wait(0.2f);
		Assert.InRange(Time.timeScale, 0.2f, 0.9f);
		Assert.True(cam.currentDistance < dist);
		Assert.NotEqual(P.transform.position, cam.GetTarget());
		// Taking the last coin restores normal time and the original camera distance within half a
		// second.
		Coins(3);
		Wait(0.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(dist, cam.currentDistance);
		NoErrors();
	}

	[Fact]
	public void MagnetPullsCoinsInRange()
	{
		Play(0, 100);
		Launch(new Vector3(0, 0, -1f));
		Wait(0.3f);
		Assert.True(P.affectedByMagnets);
		GameObject near = Find("Coin5"), far = Find("Coin6");
		// Coin5 sits about 3.16 units away (the square root of 9 + 1) and is pulled in and taken
		// within half a second. Coin6, 6 units away, is left alone, so the pull reach lies between
		// the two.
		near.transform.position = P.transform.position + new Vector3(3f, 1f, 0f);
		far.transform.position = P.transform.position + new Vector3(6f, 0f, 0f);
		Wait(0.5f);
		Assert.False(near.activeSelf);
		Assert.True(far.activeSelf);
		Assert.Equal(1, S.collectiblesThisMove);
	}

	[Fact]
	public void FireByCoinsThisMove()
	{
		Play(0);
		Launch(new Vector3(0, 0, -3.75f));
		// Four coins in a move light no fire. The fifth sets fire emission to half of
		// maxEmissionRate and embers to the full rate, and ten put fire at full. Short waits let
		// the rates update, and both drop to 0 once the move ends.
		Coins(1, 2, 3, 4);
		Wait(0.1f);
		Assert.Equal(0f, P.fireParticleSystem.emissionRate);
		Coins(5);
		Wait(0.1f);
		Assert.Equal(P.maxEmissionRate / 2, P.fireParticleSystem.emissionRate);
		Assert.Equal(P.maxEmissionRate, P.emberParticleSystem.emissionRate);
		S.collectiblesThisMove = 10;
		Wait(0.1f);
		Assert.Equal(P.maxEmissionRate, P.fireParticleSystem.emissionRate);
		Wait(6);
		Assert.Equal(0f, P.fireParticleSystem.emissionRate);
		Assert.Equal(0f, P.emberParticleSystem.emissionRate);
	}

	[Fact]
	public void LevelObjects()
	{
		Play(0);
		Wall wall = Object.FindObjectOfType<Wall>();
		// A hit on the wall while the ball lies still plays no sound and raises no dust.
		Program.Send(wall.gameObject, "OnCollisionEnter", P.gameObject);
		Assert.False(wall.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0, P.dustParticleSystem.particleCount);
		Launch(new Vector3(0, 0, -3.75f));
		Wait(0.3f);
		// The same hit during a move plays the wall's sound and emits 5 dust particles placed at
		// the ball.
		Program.Send(wall.gameObject, "OnCollisionEnter", P.gameObject);
		Assert.True(wall.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(5, P.dustParticleSystem.particleCount);
		Assert.Equal(P.transform.position, P.dustParticleSystem.transform.position);
		LevelGate gate = Get<LevelGate>("LevelGate");
		// Three coins open the gate within half a second: its collider is off and the left gate is
		// turned to 90 degrees.
		Coins(1, 2, 3);
		Wait(0.5f);
		Assert.False(gate.GetComponent<BoxCollider>().enabled);
		Near(90f, gate.leftGate.transform.rotation.eulerAngles.y);
		Send("FinishArea", "OnTriggerEnter", "Player");
		Assert.True(LevelManager.instance.hasEnded);
		// Half the coins: halfway between 10 and 150 particles.
		Assert.Equal(80, Get<LevelFinishArea>("FinishArea").particles.maxParticles);
		// Eight seconds after the finish, the level end menu is up.
		Wait(8);
		Assert.True(MenuManager.instance.levelEndMenu.IsShown());
		// Rolling out of the finish and back in ends nothing again.
		int coins = PlayerData.GetCoinCount();
		Send("FinishArea", "OnTriggerEnter", "Player");
		Assert.Equal(coins, PlayerData.GetCoinCount());
		NoErrors();
	}

	[Fact]
	public void GateCountsCoinsLeft()
	{
		Play(0);
		LevelGate gate = Get<LevelGate>("LevelGate");
		// At the start the gate shows three coins needed.
		Assert.Equal("3", gate.coinsLeftText.text);
		Launch(new Vector3(0, 0, -3.75f));
		Coins(1, 2);
		Wait(0.1f);
		Assert.Equal("1", gate.coinsLeftText.text);
		Assert.True(gate.GetComponent<BoxCollider>().enabled);
		Assert.False(S.gateOpened);
		// The fourth coin, one more than needed, leaves the count at 0 rather than below it. Only
		// at that point is the collider off and gateOpened set.
		Coins(3, 4);
		Wait(0.1f);
		Assert.Equal("0", gate.coinsLeftText.text);
		Assert.False(gate.GetComponent<BoxCollider>().enabled);
		Assert.True(S.gateOpened);
	}

	[Fact]
	public void TimedTriggerGate()
	{
		Play(1);
		LevelGate gate = Get<LevelGate>("TimedGate");
		BoxCollider box = gate.GetComponent<BoxCollider>();
		// A timed gate shows the button indicator, not the coin one.
		Assert.True(gate.buttonIndicator.activeSelf);
		Assert.False(gate.coinIndicator.activeSelf);
		// Its timer opens it every other 3 seconds, though it needs no coins.
		for (int i = 0; i < 400 && box.enabled; i++)
			Host.Frame();
		// Frames were stepped, at most 400, until the collider first switched off. Half a second
		// later the gate stands open at 180 degrees, yet gateOpened stays false because no coins
		// opened it.
		Wait(0.5f);
		Assert.False(box.enabled);
		Near(180f, gate.leftGate.transform.rotation.eulerAngles.y);
		Assert.False(S.gateOpened);
		// Three seconds later the gate has shut again: the collider is on and the left gate is
		// back at 90.
		Wait(3f);
		Assert.True(box.enabled);
		Near(90f, gate.leftGate.transform.rotation.eulerAngles.y);
		// Once the gate is gone the timer stops.
		Object.Destroy(gate);
		Wait(4f);
		Assert.True(box.enabled);
		NoErrors();
	}

	[Fact]
	public void TeleportPair()
	{
		Play(1);
		Teleport a = Get<Teleport>("TeleportA"), b = Get<Teleport>("TeleportB");
		Launch(new Vector3(0, 0, -3.75f));
		Wait(0.1f);
		Vector3 v = P.rigidbody.velocity;
		float y = P.transform.position.y;
		// Entering A puts the ball at A's x and z while keeping its height, hides its mesh and
		// collider, and takes control away from the player.
		Enter(a);
		Assert.Equal(new Vector3(a.transform.position.x, y, a.transform.position.z), P.transform.position);
		Assert.False(P.meshRenderer.enabled);
		Assert.False(P.mainCollider.enabled);
		Assert.True(P.BeingControlled());
		// Frames are stepped, at most 200, until the teleport finishes. The ball then stands at
		// B's x and z with the velocity it had going in, and control returns within 0.3 s.
		for (int i = 0; i < 200 && P.beingTeleported; i++)
			Host.Frame();
		Assert.Equal(new Vector3(b.transform.position.x, y, b.transform.position.z), P.transform.position);
		Assert.Equal(v, P.rigidbody.velocity);
		Assert.True(P.meshRenderer.enabled);
		Wait(0.3f);
		Assert.False(P.BeingControlled());
		// Entering B right after arriving sends the ball nowhere. The ball must leave B's trigger
		// before B will teleport it again.
		Enter(b);
		Assert.False(P.beingTeleported);
		Enter(b, "OnTriggerExit");
		Enter(b);
		Assert.True(P.beingTeleported);
		NoErrors();
	}

	[Fact]
	public void TrapUndoesMove()
	{
		Play(1);
		Vector3 start = P.transform.position;
		Trap trap = Get<Trap>("Trap");
		// The trap collider is a trigger, which matches the OnTriggerEnter that Enter sends.
		Assert.True(trap.GetComponent<Collider>().isTrigger);
		Launch(new Vector3(0, 0, -3.75f));
		Wait(6);
		Vector3 second = P.transform.position;
		Launch(new Vector3(-3.75f, 0, 0));
		Wait(0.3f);
		// Each trap hit undoes one move: the first returns the ball to where the second launch
		// began, the next returns it to the start.
		Enter(trap);
		Assert.Equal(second, P.transform.position);
		Enter(trap);
		Assert.Equal(start, P.transform.position);
		Wait(0.3f);
		Assert.NotEqual(start, P.transform.position);
		// Nothing left to undo: back to the level's start.
		Enter(trap);
		Assert.Equal(LevelManager.instance.level.GetPlayerStartPosition(), P.transform.position);
		NoErrors();
	}

	[Fact]
	public void SecretRoomRevealed()
	{
		Play(1);
		SecretTrigger trigger = Get<SecretTrigger>("SecretWallCollider");
		GameObject secret = trigger.secretContainer;
		GameObject hidden = LevelManager.instance.level.generatedTileData.hideWhenSecretFound[0];
		Assert.False(secret.activeSelf);
		// A coin entering the secret wall trigger reveals nothing. Only the player opens the
		// secret room and hides the first object listed under hideWhenSecretFound.
		Send("SecretWallCollider", "OnTriggerEnter", "Coin1");
		Assert.False(secret.activeSelf);
		Send("SecretWallCollider", "OnTriggerEnter", "Player");
		Assert.True(secret.activeSelf);
		Assert.False(hidden.activeSelf);
		NoErrors();
	}
}
