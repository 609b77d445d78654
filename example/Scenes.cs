// The game's scenes built in code, as Unity would load them from the scene files: the objects and
// references the game's components use, blank placeholder art (plain objects with a renderer and a
// material, empty sprites, textures and silent clips) and the UI wiring the editor would hold.
// Each builder is registered with Host.RegisterScene under the scene's name; tests reuse them.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
	/// <summary>
	/// Scene builders and the helpers they share. The one piece of shared state is the cached level
	/// database, which several builders hand to different components so that they all refer to the
	/// same object.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// Built lazily by LevelDb and handed to ApplicationManager, LevelButtonSpawner and
		/// NewLevel, so all of them use one instance until RegisterAll clears it.
		/// </summary>
		static LevelDatabase _levelDb;

		/// <summary>Registers every scene; the level database and its tile sets are made anew.</summary>
		public static void RegisterAll()
		{
			// Clearing the cache makes the next scene build create a fresh database and fresh tile
			// sets. Objects built before keep their references to the old ones.
			_levelDb = null;
			// The names registered here are the strings that scene loads use; Program.Boot loads
			// "CompanySplash" first.
			Host.RegisterScene("CompanySplash", CompanySplash);
			Host.RegisterScene("AlwaysLoaded", AlwaysLoaded);
			Host.RegisterScene("MainMenu", MainMenu);
			Host.RegisterScene("LevelEssentials", LevelEssentials);
			Host.RegisterScene("Level1", Level1);
			Host.RegisterScene("Level2", Level2);
		}

		/// <summary>24 stages over the two level rooms, 20 a world: two worlds, so the first can be completed.</summary>
		public static LevelDatabase LevelDb()
		{
			// The database is built once and reused; a null cache means it is built now.
			if (_levelDb == null)
			{
				_levelDb = ScriptableObject.CreateInstance<LevelDatabase>();
				_levelDb.name = "LevelDatabase";
				// Index i is stage i, so there are 24 stages, numbered 0 to 23.
				_levelDb.rooms = new string[24];
				for (int i = 0; i < _levelDb.rooms.Length; i++)
					_levelDb.rooms[i] = i % 2 == 0 ? "Level1" : "Level2";
				// With 20 stages a world, stages 0–19 fall in the first entry (untilLevel 19).
				// Stages 20–23 fall in the second entry, whose limit of 39 is never reached.
				_levelDb.tileDataSettings = new[]
				{
					new LevelDatabase.TileDataSettings { name = "NEON CITY", untilLevel = 19, tileSet = NewTileSet("NeonTiles") },
					new LevelDatabase.TileDataSettings { name = "SKY GARDEN", untilLevel = 39, tileSet = NewTileSet("SkyTiles") },
				};
			}
			// Every call after the first returns this same instance.
			return _levelDb;
		}

		#region Scenes

		public static void CompanySplash()
		{
			// Inside Scenes the name CompanySplash refers to this method, so global:: is needed to
			// reach the component type of the same name.
			new GameObject("CompanySplash").AddComponent<global::CompanySplash>();
		}

		/// <summary>The managers, menus and HUDs, kept across loads by the AlwaysLoaded component.</summary>
		public static void AlwaysLoaded()
		{
			GameObject root = new GameObject("AlwaysLoaded");
			root.AddComponent<global::AlwaysLoaded>();

			// Gets the same cached database that the map's spawner and NewLevel use.
			Child(root, "ApplicationManager").AddComponent<ApplicationManager>().levelDatabase = LevelDb();

			PlayerData data = Child(root, "PlayerData").AddComponent<PlayerData>();
			// Six entries, one per player level, with index i matching coins[i].
			data.levelUpData = new PlayerData.LevelUpData[6];
			int[] coins = { 0, 20, 50, 100, 200, 400 };
			for (int i = 0; i < coins.Length; i++)
				data.levelUpData[i] = new PlayerData.LevelUpData { coinAmount = coins[i], shakeAmount = 0.5f, coinMagnetismRange = i, maxReleaseForce = 100 + 10 * i, minReleaseForce = 10 };
			string[] skins = { "Basic", "Striped", "Dotted", "Golden", "Frost", "Ember" };
			data.ballSkinData = new PlayerData.BallSkinData[skins.Length];
			for (int i = 0; i < skins.Length; i++)
				data.ballSkinData[i] = Skin(skins[i]);
			// Runs after the arrays are set. Fill leaves arrays and already-set fields alone, so
			// only the remaining null references get placeholders.
			Fill(data);

			AudioManager audio = Child(root, "AudioManager").AddComponent<AudioManager>();
			audio.mainMixer = new AudioMixer { name = "MainMixer" };
			audio.mainMixer.FindSnapshot("Snapshot");
			audio.mainMixer.FindSnapshot("Paused");
			// Both groups point back at the one mixer created above.
			audio.sfxGroup = new AudioMixerGroup { name = "SFX", audioMixer = audio.mainMixer };
			audio.musicGroup = new AudioMixerGroup { name = "Music", audioMixer = audio.mainMixer };

			Music music = Child(root, "Music").AddComponent<Music>();
			// Two silent songs, 95 and 120 seconds long, each with its own playback volume.
			music.songs = new[]
			{
				new Music.Song { song = Clip("Song1", 95f), volume = 0.8f },
				new Music.Song { song = Clip("Song2", 120f), volume = 0.7f },
			};

			Child(root, "AdsManager").AddComponent<AdsManager>();
			Child(root, "EventSystem").AddComponent<EventSystem>();

			PlayerStatus status = Child(root, "PlayerStatus").AddComponent<PlayerStatus>();
			// Three bonus tiers, with trigger amounts 3, 5 and 8 and extras 500, 1000 and 2500.
			status.bonusPerRound = new BonusPerRound { valueShots = new[] { Shot("NICE", 3, 500), Shot("GREAT", 5, 1000), Shot("AMAZING", 8, 2500) } };
			// Sprite i is digit i, so the array is indexed by the digit value 0–9.
			status.digitSprites = new Sprite[10];
			for (int i = 0; i < 10; i++)
				status.digitSprites[i] = Blank("Digit" + i);
			// Runs after bonusPerRound and digitSprites are set, so they are kept and only other
			// null references are filled.
			Fill(status);

			Camera menuCamera = Child(root, "MenuCamera").AddComponent<Camera>();
			MenuManager mm = Child(root, "MenuManager").AddComponent<MenuManager>();
			// MenuManager gets the camera and PlayerStatus made here directly, so Fill is not
			// needed for these.
			mm.menuCamera = menuCamera;
			mm.playerStatus = status;
			// A camera-space canvas stands in front of its camera.
			RectTransform canvas = UI<RectTransform>(root, "Canvas");
			// The new camera sits at the origin facing +z, so the canvas lands at (0, 0, 100).
			canvas.position = menuCamera.transform.position + menuCamera.transform.forward * 100f;
			// The skin count lets the skin shop make one button per BallSkinData entry.
			Menus(mm, canvas.gameObject, data.ballSkinData.Length, audio);
		}

		/// <summary>The map: its camera, the level buttons along a spline, the daily diamond and a billboard.</summary>
		public static void MainMenu()
		{
			MainMenuManager manager = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();

			GameObject camera = new GameObject("MapCamera");
			// The MainCamera tag lets Camera.main find this camera.
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			manager.mapCamera = camera.AddComponent<MapCamera>();
			manager.mapCamera.currentDistance = 40f;
			camera.transform.rotation = Quaternion.Euler(55f, 0f, 0f);
			// Rotating (0,0,-40) by a 55° pitch gives about (0, 32.8, -22.9). This places the
			// camera 40 units back along its view line from the origin, which matches
			// currentDistance.
			camera.transform.position = camera.transform.rotation * new Vector3(0f, 0f, -40f);

			LevelButtonSpawner spawner = new GameObject("LevelButtonSpawner").AddComponent<LevelButtonSpawner>();
			manager.levelButtonSpawner = spawner;
			// Spacing between spawned buttons along the spline.
			spawner.levelButtonDistance = 6f;
			// Unity deserializes an unset array field as an empty array, never null.
			spawner.levelButtons = new LevelButton[0];
			spawner.levelDb = LevelDb();
			// Five control points climbing 160 units along z and zigzagging ±8 in x.
			spawner.spline = Spline(spawner.gameObject, "MapSpline", new Vector3(0, 0, 0), new Vector3(8, 0, 40), new Vector3(-8, 0, 80), new Vector3(8, 0, 120), new Vector3(0, 0, 160));
			spawner.levelButtonPrefab = LevelButtonPrefab("LevelButton");
			// Two theme-change prefabs, one per world, next to the plain button prefab.
			spawner.themeChangeLevelButtonPrefab = new[] { LevelButtonPrefab("LevelButtonWorld1"), LevelButtonPrefab("LevelButtonWorld2") };
			// A null parent makes the avatar a root object. It is filled first and then made a
			// prefab, so every copy carries the placeholders.
			spawner.friendAvatarPrefab = UI<FriendAvatar>(null, "FriendAvatar");
			Fill(spawner.friendAvatarPrefab);
			Host.MakePrefab(spawner.friendAvatarPrefab.gameObject);

			GameObject diamond = new GameObject("DailyDiamond");
			DailyDiamond daily = diamond.AddComponent<DailyDiamond>();
			// The tap collider is the diamond's own sphere.
			daily.tapCollider = Tap(diamond, diamond.AddComponent<SphereCollider>());
			daily.meshRenderer = Renderer<MeshRenderer>(diamond);
			// toRotation is set while the object is inactive, so PingPongRotation's Awake and
			// OnEnable already see 180° of yaw.
			Before<PingPongRotation>(diamond, swing => swing.toRotation = new Vector3(0f, 180f, 0f));

			GameObject billboard = new GameObject("Billboard");
			billboard.transform.position = new Vector3(-20f, 0f, 20f);
			GameObject sign = Child(billboard, "BillboardSign");
			sign.AddComponent<global::Billboard>();
			// Two leaderboards, each with five rows, parented to the sign rather than the
			// billboard root.
			billboard.AddComponent<BillboardLeaderboard>().levelLeaderboards = new[] { Board(sign, "BillboardBoard1"), Board(sign, "BillboardBoard2") };

			// The city behind the map, one background a world, fading as the camera travels up the map.
			CityBackground city = new GameObject("CityBackground").AddComponent<CityBackground>();
			city.transformToFollow = camera.transform;
			// One background per world, in world order. The colour arrays below are parallel to it
			// and have two entries each.
			city.backgrounds = new Renderer[] { Renderer<MeshRenderer>(Child(city.gameObject, "NeonCity")), Renderer<MeshRenderer>(Child(city.gameObject, "SkyGarden")) };
			city.mapGrid = Renderer<MeshRenderer>(Child(city.gameObject, "MapGrid"));
			city.leftLight = Child(city.gameObject, "LeftLight").AddComponent<Light>();
			city.rightLight = Child(city.gameObject, "RightLight").AddComponent<Light>();
			// Distances at which the backgrounds change as the camera moves up the 160-unit
			// spline.
			city.transitionDistances = new[] { 120f, 240f };
			city.gridColors = new[] { Color.cyan, Color.green };
			city.fogColors = new[] { Color.black, Color.gray };
			city.leftLightColors = new[] { Color.cyan, Color.white };
			city.rightLightColors = new[] { Color.red, Color.yellow };
		}

		/// <summary>What every level room needs: LevelManager, the ball and the level camera.</summary>
		public static void LevelEssentials()
		{
			GameObject root = new GameObject("LevelEssentials");
			root.AddComponent<global::LevelEssentials>();
			LevelManager manager = Child(root, "LevelManager").AddComponent<LevelManager>();
			// The ball and all its parts are built under the essentials root.
			manager.player = Ball(root);

			GameObject camera = Child(root, "PanZoomCamera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
			// A 60° downward pitch from above and behind the level's near corner.
			camera.transform.position = new Vector3(10f, 30f, -7f);
			manager.panZoomCamera = camera.AddComponent<PanZoomCamera>();
		}

		/// <summary>Two touching rooms with the gate in the doorway between them.</summary>
		public static void Level1()
		{
			Level level = NewLevel("Level1");
			// The two room rectangles are added before RegenerateTileData, so the regenerated
			// tiles include both.
			level.tileData.AddRoomRect(0, 0, 6, 10);
			level.tileData.AddRoomRect(5, 4, 12, 10);
			level.RegenerateTileData();
			// Moves allowed in this room.
			level.moveCount = 5;
			level.SetPlayerStart(2, 2);
			// Three points, running from the far corner back toward the start area.
			level.cameraSpline = Spline(level.gameObject, "CameraSpline", new Vector3(50, 0, 40), new Vector3(25, 0, 35), new Vector3(10, 0, 10));

			Transform objects = level.levelObjectsTransform;
			// Six coins in total, of which the gate at (5,7) asks for 3.
			Coin(objects, "Coin1", 2, 4);
			Coin(objects, "Coin2", 2, 6);
			Coin(objects, "Coin3", 3, 8);
			Coin(objects, "Coin4", 7, 7);
			Coin(objects, "Coin5", 9, 6);
			Coin(objects, "Coin6", 10, 8);
			// With yaw 0 the gate spans the tile along z.
			Gate(objects, "LevelGate", 5, 7, 0f, 3);
			// The finish is in the second room, past the gate.
			Finish(objects, 10, 5);
		}

		/// <summary>One room, a secret room behind its right wall, the gate across the middle.</summary>
		public static void Level2()
		{
			Level level = NewLevel("Level2");
			level.tileData.AddRoomRect(0, 0, 8, 12);
			// The secret room is added next to the open room's right wall before the tiles are
			// regenerated.
			level.tileData.AddSecretRoomRect(7, 3, 12, 8);
			level.RegenerateTileData();
			level.moveCount = 4;
			level.SetPlayerStart(3, 1);
			level.cameraSpline = Spline(level.gameObject, "CameraSpline", new Vector3(20, 0, 50), new Vector3(15, 0, 5));

			Transform objects = level.levelObjectsTransform;
			Coin(objects, "Coin1", 3, 3);
			Coin(objects, "Coin2", 4, 4);
			Coin(objects, "Coin3", 5, 5);
			Coin(objects, "Coin4", 9, 5);
			Coin(objects, "Coin5", 2, 9);
			// Turned 90°, the gate spans along x across the middle and asks for 2 of the five
			// coins.
			Gate(objects, "LevelGate", 3, 7, 90f, 2);
			// A second gate beside the first, opened and closed by its timer.
			TimedTrigger timer = Gate(objects, "TimedGate", 6, 7, 90f, 0).gameObject.AddComponent<TimedTrigger>();
			timer.firstTime = 2f;
			timer.time = 3f;
			// Each teleport's other end is linked here, after both exist. Fill skipped this field
			// when each was built.
			Teleport a = Teleport(objects, "TeleportA", 1, 4), b = Teleport(objects, "TeleportB", 6, 10);
			a.other = b;
			b.other = a;
			GameObject trap = Child(objects.gameObject, "Trap");
			// Tile (6,2) is in the lower part of the room, away from the start at (3,1).
			trap.transform.position = Tile(6, 2);
			trap.AddComponent<BoxCollider>().size = new Vector3(3.75f, 2f, 3.75f);
			Renderer<MeshRenderer>(trap);
			trap.AddComponent<Trap>();
			Finish(objects, 3, 10);
		}

		#endregion

		#region Menus

		/// <summary>Every menu MenuManager names, on the canvas, with its buttons wired.</summary>
		static void Menus(MenuManager mm, GameObject canvas, int skinCount, AudioManager audio)
		{
			// Screen, Popup and Hud pick the transition and size. Only MainMenu and SocialHUD
			// start shown.
			mm.mapMenu = Screen<Menu>(canvas, "MapMenu");
			mm.mainMenu = Screen<global::MainMenu>(canvas, "MainMenu", true);
			mm.inGameHUD = Hud<Menu>(canvas, "InGameHUD");
			mm.socialHUD = Hud<SocialHUD>(canvas, "SocialHUD", true);
			mm.pauseMenu = Screen<PauseMenu>(canvas, "PauseMenu");
			mm.levelUpMenu = Screen<LevelUpMenu>(canvas, "LevelUpMenu");
			mm.levelEndMenu = Screen<LevelEndMenu>(canvas, "LevelEndMenu");
			mm.worldCompletedMenu = Screen<WorldCompletedMenu>(canvas, "WorldCompletedMenu");
			mm.levelMenu = Popup<LevelMenu>(canvas, "LevelMenu");
			mm.menuLives = Popup<IAPMenuLives>(canvas, "IAPMenuLives");
			mm.menuMoves = Popup<IAPMenuMoves>(canvas, "IAPMenuMoves");
			mm.menuGems = Popup<IAPMenuGems>(canvas, "IAPMenuGems");
			mm.menuSkins = Popup<IAPMenuSkins>(canvas, "IAPMenuSkins");
			mm.ballPurchaseMenu = Popup<BallPurchaseMenu>(canvas, "BallPurchaseMenu");
			mm.normalPurchaseMenu = Popup<NormalPurchaseMenu>(canvas, "NormalPurchaseMenu");
			mm.purchaseSucceededMenu = Popup<PopupMenu>(canvas, "PurchaseSucceededMenu");
			mm.purchaseFailedMenu = Popup<PopupMenu>(canvas, "PurchaseFailedMenu");
			mm.tutorialMenu = Popup<TutorialMenu>(canvas, "TutorialMenu");
			mm.notificationMenu = Popup<NotificationMenu>(canvas, "NotificationMenu");
			mm.fbConnectMenu = Popup<FBConnectMenu>(canvas, "FBConnectMenu");
			mm.loginFailedMenu = Popup<Menu>(canvas, "LoginFailedMenu");
			mm.loadingScreen = Screen<Menu>(canvas, "LoadingScreen");
			mm.loadingScreenTransparent = Screen<Menu>(canvas, "LoadingScreenTransparent");
			// The spinner is parented to the loading screen, so it shows and hides with it.
			ImageSpritesheetAnimator spinner = UI<ImageSpritesheetAnimator>(mm.loadingScreen.gameObject, "LoadingScreen.spinner");
			spinner.gameObject.AddComponent<Image>();
			spinner.sprites = new[] { Blank("Spinner0"), Blank("Spinner1"), Blank("Spinner2"), Blank("Spinner3") };
			mm.popupCurtain = UI<Image>(canvas, "PopupCurtain");
			// The curtain starts fully transparent.
			mm.popupCurtain.color = new Color(0f, 0f, 0f, 0f);
			mm.popupGroup = mm.popupCurtain.gameObject.AddComponent<CanvasGroup>();
			// With raycasts off, the curtain lets clicks through while no popup is shown.
			mm.popupGroup.blocksRaycasts = false;

			// One click on Play hides the main menu, then shows the map and the social HUD through
			// the two listeners added next.
			Button play = Button(mm.mainMenu, "PlayButton", mm.mainMenu.Hide);
			play.onClick.AddListener(mm.mapMenu.Show);
			play.onClick.AddListener(mm.socialHUD.Show);
			Button(mm.mainMenu, "FacebookButton", mm.fbConnectMenu.Show);
			Button(mm.mainMenu, "FacebookLogoutButton", PlayerData.LogoutFromFacebook);
			Button(mm.mainMenu, "PlayGamesLogoutButton", PlayerData.LogoutFromPlatformSocial);
			Button(mm.mapMenu, "SkinsButton", mm.menuSkins.Open);
			// Each helper component is added to its menu's object, and the button calls its
			// method.
			Button(mm.mapMenu, "InviteButton", mm.mapMenu.gameObject.AddComponent<InviteButton>().DoInvite);
			Button(mm.mapMenu, "FacebookPageButton", ApplicationManager.OpenFacebook);
			Button(mm.mapMenu, "DebugLevelUpButton", mm.mapMenu.gameObject.AddComponent<DEBUGMenu>().LevelUp);
			Button(mm.socialHUD, "LivesButton", mm.menuLives.Open);
			Button(mm.socialHUD, "GemsButton", mm.menuGems.Open);
			Button(mm.inGameHUD, "PauseButton", mm.inGameHUD.gameObject.AddComponent<GameMenu>().OpenPausePanel);

			PauseMenu pause = mm.pauseMenu;
			// Fill must run first: it creates the tutorialToggle that the line after these buttons
			// wires up.
			Fill(pause);
			Button(pause, "PlayButton", pause.Play);
			Button(pause, "RetryButton", pause.Retry);
			Button(pause, "MainMenuButton", pause.MainMenu);
			pause.tutorialToggle.onValueChanged.AddListener(TutorialSystem.ToggleTutorials);
			// A MusicSlider child, filled so that its slider field exists before the listener is
			// added to it.
			MusicSlider slider = UI<MusicSlider>(pause.gameObject, "MusicSlider");
			Fill(slider);
			slider.slider.onValueChanged.AddListener(slider.SetMusic);
			Button(slider, "MusicToggle", slider.ToggleMusic);
			// The sound slider feeds AudioManager directly, with no wrapper component.
			UI<Slider>(pause.gameObject, "SoundSlider").onValueChanged.AddListener(audio.SetSoundVolume);
			Button(pause, "SoundToggle", audio.ToggleSound);

			LevelEndMenu end = mm.levelEndMenu;
			// Added before Fill, so if LevelEndMenu has a field named audioSource of type
			// AudioSource, Fill gives it this component instead of a new child.
			end.gameObject.AddComponent<AudioSource>();
			end.levelUpMenu = mm.levelUpMenu;
			// The highlights are set before Fill, so Fill keeps them instead of making plain
			// placeholders.
			end.retryButtonHighlight = Highlight(end, "RetryHighlight");
			end.nextButtonHighlight = Highlight(end, "NextHighlight");
			end.completedSound = Clip("Completed", 1.5f);
			end.failedSound = Clip("Failed", 1.5f);
			// Fill creates retryButton, nextButton and levelLeaderboard, which the lines below
			// use.
			Fill(end);
			// The leaderboard made by Fill has already been filled itself, so its board parent
			// exists for the rows.
			Rows(end.levelLeaderboard);
			end.retryButton.onClick.AddListener(end.RetryButton);
			end.nextButton.onClick.AddListener(end.NextButton);
			Button(end, "MenuButton", end.MenuButton);

			Button(mm.levelUpMenu, "OkButton", mm.levelUpMenu.Hide);

			WorldCompletedMenu world = mm.worldCompletedMenu;
			// Three world backgrounds, one more than the level database has worlds.
			world.worldBgs = new[] { Blank("World1Bg"), Blank("World2Bg"), Blank("World3Bg") };
			Button(world, "ClaimButton", world.ClaimReward);

			Button(mm.levelMenu, "PlayButton", mm.levelMenu.Play);
			Button(mm.levelMenu, "CloseButton", mm.levelMenu.Close);

			IAPMenuLives lives = mm.menuLives;
			Fill(lives);
			// refillButtonAd and the two fields below are GameObjects made by Fill; Wire turns
			// each into a button.
			Wire(lives.refillButtonAd, lives.WatchAdButton);
			Wire(lives.refillButtonGem, lives.BuyLifeButton);
			Wire(lives.infiniteLivesButton, lives.BuyInfiniteLives);
			Button(lives, "FacebookButton", lives.OpenFacebook);
			Button(lives, "CloseButton", lives.Close);

			IAPMenuMoves moves = mm.menuMoves;
			Fill(moves);
			// adButton comes from Fill as a Button, so it is wired directly.
			moves.adButton.onClick.AddListener(moves.WatchAdButton);
			Button(moves, "BuyButton", moves.BuyLifeButton);
			Button(moves, "GiveUpButton", moves.GiveUp);

			IAPMenuGems gems = mm.menuGems;
			// Set by hand because Fill leaves array fields alone.
			gems.adTexts = new[] { UI<Text>(gems.gameObject, "IAPMenuGems.adText") };
			gems.adTexts[0].text = "+2 FREE";
			Button(gems, "TinyButton", gems.BuyTiny);
			Button(gems, "RadButton", gems.BuyRad);
			Button(gems, "MegaButton", gems.BuyMega);
			Button(gems, "SuperplusButton", gems.BuySuperplus);
			// The lambda looks up AdsManager.instance when clicked, not when the scene is built.
			Button(gems, "AdButton", () => AdsManager.instance.ShowAdGems());
			Button(gems, "CloseButton", gems.Close);

			SkinMenu(mm.menuSkins, skinCount);

			BallPurchaseMenu ball = mm.ballPurchaseMenu;
			Button(ball, "BuyButton", ball.Buy);
			Button(ball, "CloseButton", ball.Close);

			NormalPurchaseMenu purchase = mm.normalPurchaseMenu;
			Button(purchase, "BuyButton", purchase.Buy);
			Button(purchase, "CloseButton", purchase.Close);

			Button(mm.purchaseSucceededMenu, "OkButton", mm.purchaseSucceededMenu.Close);
			Button(mm.purchaseFailedMenu, "OkButton", mm.purchaseFailedMenu.Close);

			TutorialMenu tutorial = mm.tutorialMenu;
			// One page per Tutorial value below TICK_COUNT. Page i shows that value's name and
			// starts inactive.
			tutorial.pages = new GameObject[(int)TutorialSystem.Tutorial.TICK_COUNT];
			for (int i = 0; i < tutorial.pages.Length; i++)
			{
				Text page = UI<Text>(tutorial.gameObject, "TutorialPage" + i);
				page.text = ((TutorialSystem.Tutorial)i).ToString();
				tutorial.pages[i] = page.gameObject;
				page.gameObject.SetActive(false);
			}
			Button(tutorial, "OkButton", tutorial.Hide);

			Button(mm.notificationMenu, "YesButton", mm.notificationMenu.ReceiveNotifications);
			Button(mm.notificationMenu, "NoButton", mm.notificationMenu.DontReceiveNotifications);
			Button(mm.fbConnectMenu, "ConnectButton", mm.fbConnectMenu.Connect);
			Button(mm.fbConnectMenu, "DontConnectButton", mm.fbConnectMenu.DontConnect);
			Button(mm.loginFailedMenu, "OkButton", mm.loginFailedMenu.Hide);

			// A final pass, including inactive menus, fills whatever references are still null.
			// Fields set above are skipped.
			foreach (Menu menu in canvas.GetComponentsInChildren<Menu>(true))
				Fill(menu);
		}

		/// <summary>A full-screen menu that fades, parked below the screen while hidden.</summary>
		static T Screen<T>(GameObject canvas, string name, bool shown = false) where T : Menu
		{
			// Full-screen size of 1080x1920, matching the screen pixels Program uses for input.
			return Panel<T>(canvas, name, global::Menu.Mode.FADE, global::Menu.VerticalDirection.DOWN, new Vector2(1080f, 1920f), shown);
		}

		/// <summary>A popup or shop that slides in from below.</summary>
		static T Popup<T>(GameObject canvas, string name) where T : Menu
		{
			// Popups are 960x1400, smaller than the screen, and slide in.
			return Panel<T>(canvas, name, global::Menu.Mode.MOVE, global::Menu.VerticalDirection.DOWN, new Vector2(960f, 1400f), false);
		}

		/// <summary>A bar along the top of the screen that slides down into view.</summary>
		static T Hud<T>(GameObject canvas, string name, bool shown = false) where T : Menu
		{
			// A 1080x240 strip that moves in with direction UP rather than DOWN.
			return Panel<T>(canvas, name, global::Menu.Mode.MOVE, global::Menu.VerticalDirection.UP, new Vector2(1080f, 240f), shown);
		}

		/// <summary>A menu whose transition and size are set before its Awake reads them.</summary>
		static T Panel<T>(GameObject canvas, string name, Menu.Mode mode, Menu.VerticalDirection from, Vector2 size, bool shown) where T : Menu
		{
			GameObject go = Child(canvas, name);
			// Adding a RectTransform replaces the object's plain Transform.
			go.AddComponent<RectTransform>().sizeDelta = size;
			// The fields are set inside Before, so the menu's Awake sees its mode, direction,
			// timing and starting visibility.
			return Before<T>(go, menu =>
			{
				menu.mode = mode;
				menu.verticalDirection = from;
				menu.showTime = 0.4f;
				menu.easing = LeanTweenType.easeInOutSine;
				menu.showInBeginning = shown;
			});
		}

		/// <summary>One BallSkinButton per skin, three a row and one row at a time, with next and previous.</summary>
		static void SkinMenu(IAPMenuSkins skins, int count)
		{
			// Three buttons per row and one row shown, so six skins make two segments that the
			// next and previous buttons page through.
			skins.perRow = 3;
			skins.rowsShown = 1;
			// A container set before Fill, so Fill keeps it as the buttons parent.
			skins.buttons = UI<RectTransform>(skins.gameObject, "IAPMenuSkins.buttons").gameObject;
			for (int i = 0; i < count; i++)
			{
				BallSkinButton button = UI<BallSkinButton>(skins.buttons, "SkinButton" + i);
				Fill(button);
				// A fresh copy for each iteration. The for loop's i is one shared variable, so
				// capturing it would make every button buy skin count.
				int skin = i;
				button.button.onClick.AddListener(() => skins.BuySkinButton(skin));
			}
			// Fill runs after buttons is set and creates nextButton and prevButton for the two
			// lines below.
			Fill(skins);
			skins.nextButton.onClick.AddListener(skins.IncreaseSegment);
			skins.prevButton.onClick.AddListener(skins.DecreaseSegment);
			Button(skins, "CloseButton", skins.Close);
		}

		/// <summary>A highlight that tweens its own image's colour.</summary>
		static TweenMaterialColor Highlight(Component owner, string name)
		{
			// Named "Owner.name", for example "LevelEndMenu.RetryHighlight".
			Image image = UI<Image>(owner.gameObject, owner.name + "." + name);
			TweenMaterialColor tween = image.gameObject.AddComponent<TweenMaterialColor>();
			tween.mode = TweenMaterialColor.Mode.IMAGE;
			// Unscaled time keeps the highlight animating even when Time.timeScale changes.
			tween.useUnscaledTime = true;
			return tween;
		}

		/// <summary>A filled LevelLeaderboard with five rows.</summary>
		static LevelLeaderboard Board(GameObject parent, string name)
		{
			// Fill creates the board's own parts, including the board parent that Rows puts its
			// entries under.
			LevelLeaderboard board = UI<LevelLeaderboard>(parent, name);
			Fill(board);
			Rows(board);
			return board;
		}

		static void Rows(LevelLeaderboard board)
		{
			// Always five rows, each an avatar with its own name, score and rank texts, named like
			// "BillboardBoard1.row0.score".
			board.rows = new LevelLeaderboard.Row[5];
			for (int i = 0; i < board.rows.Length; i++)
			{
				FriendAvatar avatar = UI<FriendAvatar>(board.board, board.name + ".row" + i);
				Fill(avatar);
				board.rows[i] = new LevelLeaderboard.Row
				{
					root = avatar.gameObject,
					avatar = avatar,
					nameText = UI<Text>(avatar.gameObject, avatar.name + ".name"),
					scoreText = UI<Text>(avatar.gameObject, avatar.name + ".score"),
					rankText = UI<Text>(avatar.gameObject, avatar.name + ".rank"),
				};
			}
		}

		#endregion

		#region Level objects

		/// <summary>The ball with every part Player references; the skin is added by Player itself.</summary>
		static Player Ball(GameObject root)
		{
			GameObject ball = Child(root, "Player");
			SphereCollider main = ball.AddComponent<SphereCollider>();
			// The ball's body radius is 1; the tap sphere below is three times larger.
			main.radius = 1f;
			ball.AddComponent<Rigidbody>();
			Renderer<LineRenderer>(ball);
			Renderer<TrailRenderer>(ball);
			Player player = ball.AddComponent<Player>();
			player.mainCollider = main;
			player.normalDrag = 1f;
			// Drag is 1 while rolling and 4 for stopping.
			player.stopDrag = 4f;
			player.coinMagnet = ball.AddComponent<CoinMagnet>();
			player.rotateWithRigidbody = ball.AddComponent<RotateWithRigidbody>();

			GameObject tap = Child(ball, "PlayerTap");
			SphereCollider tapSphere = tap.AddComponent<SphereCollider>();
			tapSphere.radius = 3f;
			// A trigger, so it takes taps without touching the ball's physics.
			tapSphere.isTrigger = true;
			player.tapCollider = Tap(tap, tapSphere);

			GameObject detector = Child(ball, "LastCollectibleDetector");
			detector.AddComponent<SphereCollider>().radius = 8f;
			// The detector reaches 8 units around the ball and carries a time scale of 0.2.
			detector.AddComponent<LastCollectibleDetector>().timeScale = 0.2f;

			// The skin fields are skipped and left null; Fill creates every other part Player
			// references, including the audio sources and spinner used next.
			Fill(player, "decoration", "meshRenderer", "meshFilter");
			player.rollAudio.clip = Clip("Roll", 2f);
			player.rollAudio.loop = true;
			player.hurtSounds.clip = Clip("Hurt", 0.5f);
			// The spinner starts hidden.
			player.spinner.gameObject.SetActive(false);

			// The hint hand that shows the drag until the ball moves, in the ball's own space as its aim line.
			TutorialHand hand = Child(ball, "TutorialHand").AddComponent<TutorialHand>();
			Fill(hand);
			// The hand's sprite starts disabled.
			hand.handSprite.enabled = false;
			return player;
		}

		/// <summary>An empty level in the tile set of the world being played (the first when none is).</summary>
		public static Level NewLevel(string name)
		{
			LevelDatabase.TileDataSettings[] worlds = LevelDb().tileDataSettings;
			// With no ApplicationManager, for example in a test building a level alone, world 0 is
			// used.
			int world = ApplicationManager.instance != null ? ApplicationManager.instance.GetCurrentWorldIndex() : 0;
			Level level = new GameObject(name).AddComponent<Level>();
			// tileData is used right after this, so the empty level is set up before the tile set
			// is assigned.
			level.InitializeEmpty();
			// Clamped to the defined worlds: index 5 with two worlds gives 1, and a negative index
			// gives 0.
			level.tileData.tileSet = worlds[Mathf.Clamp(world, 0, worlds.Length - 1)].tileSet;
			return level;
		}

		static Vector3 Tile(float x, float z)
		{
			// Scales tile coordinates by TILE_SIZE on x and z at floor height; for example, tile
			// (6,2) maps to (6·TILE_SIZE, 0, 2·TILE_SIZE).
			return new Vector3(x * TileDataDescription.TILE_SIZE, 0f, z * TileDataDescription.TILE_SIZE);
		}

		static void Coin(Transform parent, string name, float x, float z)
		{
			GameObject coin = Child(parent.gameObject, name);
			// The coin floats one unit above its tile.
			coin.transform.position = Tile(x, z) + Vector3.up;
			coin.layer = LayerMask.NameToLayer("Collectible");
			SphereCollider trigger = coin.AddComponent<SphereCollider>();
			trigger.isTrigger = true;
			Renderer<MeshRenderer>(coin);
			// Collectible is added after the trigger collider and renderer it sits with.
			coin.AddComponent<Collectible>();
		}

		/// <summary>A gate spanning a tile along z, turned by yaw degrees; its coin indicator bobs.</summary>
		static LevelGate Gate(Transform parent, string name, float x, float z, float yaw, int coins)
		{
			GameObject go = Child(parent.gameObject, name);
			go.transform.position = Tile(x, z);
			go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
			// The box is 5 along local z and 1 thick along x; at yaw 90 the long side runs along
			// x.
			go.AddComponent<BoxCollider>().size = new Vector3(1f, 2.5f, 5f);
			go.AddComponent<AudioSource>().clip = Clip("GateOpen", 0.5f);
			LevelGate gate = go.AddComponent<LevelGate>();
			gate.coinsToCollect = coins;
			Fill(gate);
			// Fill created the two halves; they sit 1.25 units either side of the centre along the
			// gate's span.
			gate.leftGate.transform.localPosition = new Vector3(0f, 0f, -1.25f);
			gate.rightGate.transform.localPosition = new Vector3(0f, 0f, 1.25f);
			Renderer<MeshRenderer>(gate.leftGate);
			Renderer<MeshRenderer>(gate.rightGate);
			// The button indicator stays hidden; only the coin indicator is shown.
			gate.buttonIndicator.SetActive(false);
			// Bobs in local space between 3 and 3.5 units above the gate. Set before Awake through
			// Before.
			Before<PingPongPosition>(gate.coinIndicator, bob =>
			{
				bob.useLocal = true;
				bob.fromPosition = new Vector3(0f, 3f, 0f);
				bob.toPosition = new Vector3(0f, 3.5f, 0f);
			});
			return gate;
		}

		/// <summary>A teleport trigger with its sound, hidden particles and a portal playing a 4x4 texture sheet.</summary>
		static Teleport Teleport(Transform parent, string name, float x, float z)
		{
			GameObject go = Child(parent.gameObject, name);
			go.transform.position = Tile(x, z);
			SphereCollider trigger = go.AddComponent<SphereCollider>();
			trigger.isTrigger = true;
			trigger.radius = 1.5f;
			go.AddComponent<AudioSource>().clip = Clip("Teleport", 1f);
			GameObject portal = Child(go, name + ".portal");
			Renderer<MeshRenderer>(portal);
			Before<AnimatedTextureSheet>(portal, sheet =>
			{
				// A 4x4 sheet of 64-pixel tiles gives 16 frames; at 0.1 seconds each, the sheet
				// takes 1.6 seconds.
				sheet.tileSizePixels = 64;
				sheet.tilesX = sheet.tilesY = 4;
				sheet.frameTime = 0.1f;
			});
			Teleport teleport = go.AddComponent<Teleport>();
			// Without the skip, Fill would give other a new child Teleport, filled in turn, whose
			// own other would get yet another, without end.
			Fill(teleport, "other");
			// The particles object from Fill starts hidden.
			teleport.particleSystemObject.SetActive(false);
			return teleport;
		}

		static void Finish(Transform parent, float x, float z)
		{
			GameObject go = Child(parent.gameObject, "FinishArea");
			go.transform.position = Tile(x, z);
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			// A 5x2x5 trigger centred on the tile.
			box.size = new Vector3(5f, 2f, 5f);
			LevelFinishArea finish = go.AddComponent<LevelFinishArea>();
			Fill(finish);
			finish.startAudioSource.clip = Clip("FinishStart", 1f);
			finish.endAudioSource.clip = Clip("FinishEnd", 2f);
			// The particles are stopped until the finish plays them.
			finish.particles.Stop();
			GameObject glow = Child(go, "FinishArea.glow");
			Renderer<MeshRenderer>(glow);
			glow.AddComponent<AnimatedTextureOffset>().speed = 0.5f;
		}

		static CurvySpline Spline(GameObject parent, string name, params Vector3[] points)
		{
			// The spline's control points are child objects, in the order given, named
			// "name.pointN".
			CurvySpline spline = Child(parent, name).AddComponent<CurvySpline>();
			for (int i = 0; i < points.Length; i++)
				Child(spline.gameObject, name + ".point" + i).transform.position = points[i];
			return spline;
		}

		#endregion

		#region Prefabs

		/// <summary>A ball skin: a PlayerDecoration with its mesh and a particle shown only in motion.</summary>
		static PlayerData.BallSkinData Skin(string name)
		{
			// Skins are root objects, made into prefabs so that Player can add a copy.
			GameObject go = new GameObject("Skin" + name);
			PlayerDecoration decoration = go.AddComponent<PlayerDecoration>();
			decoration.meshObject = Child(go, "Skin" + name + ".mesh");
			decoration.meshObject.AddComponent<MeshFilter>();
			Renderer<MeshRenderer>(decoration.meshObject);
			// A single particle system is listed for turning off while the ball is stopped.
			decoration.turnOffWhenStopped = new[] { Child(go, "Skin" + name + ".sparks").AddComponent<ParticleSystem>() };
			Host.MakePrefab(go);
			return new PlayerData.BallSkinData { name = name, prefab = decoration };
		}

		static LevelButton LevelButtonPrefab(string name)
		{
			GameObject go = new GameObject(name);
			BoxCollider box = go.AddComponent<BoxCollider>();
			// A flat 3x3 box serves as the button's tap area.
			box.size = new Vector3(3f, 1f, 3f);
			Tap(go, box);
			LevelButton button = go.AddComponent<LevelButton>();
			button.meshRenderer = Renderer<MeshRenderer>(go);
			Fill(button);
			// The selected halo and unlocked image start hidden.
			button.selectedHalo.SetActive(false);
			button.unlockedImage.gameObject.SetActive(false);
			Host.MakePrefab(go);
			return button;
		}

		/// <summary>A tile set whose pieces are blank prefabs; the wall collider prefab is a Wall with its sound.</summary>
		static TileSet NewTileSet(string name)
		{
			TileSet set = ScriptableObject.CreateInstance<TileSet>();
			set.name = name;
			// Every public GameObject field of TileSet gets its own blank static prefab named
			// "Set.field".
			foreach (FieldInfo f in typeof(TileSet).GetFields())
			{
				if (f.FieldType != typeof(GameObject))
					continue;
				GameObject piece = new GameObject(name + "." + f.Name);
				piece.isStatic = true;
				piece.AddComponent<MeshFilter>();
				Renderer<MeshRenderer>(piece);
				f.SetValue(set, Host.MakePrefab(piece));
			}
			// The wall collider prefab is built separately on the Wall layer, with a hit sound and
			// a Wall component.
			GameObject wall = new GameObject("WallCollider");
			wall.layer = LayerMask.NameToLayer("Wall");
			wall.AddComponent<BoxCollider>();
			wall.AddComponent<AudioSource>().clip = Clip("WallHit", 0.3f);
			wall.AddComponent<Wall>();
			set.wallColliderPrefab = Host.MakePrefab(wall);
			// Each tile set gets its own floor physics material.
			set.floorMaterial = new PhysicMaterial(name + ".floor");
			return set;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Gives each unset public reference of the component a placeholder: a GameObject, Transform or
		/// component field gets a new child named "Owner.field" carrying it (a RectTransform under UI), a
		/// field named after its type takes the object's own component when there is one, and sprites,
		/// textures, materials and clips get blank ones. Arrays are left alone. The game's components made
		/// this way are filled in turn.
		/// </summary>
		public static void Fill(Component c, params string[] skip)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type type = f.FieldType;
				// Skips listed names, types that are not UnityEngine.Object (arrays, structs and
				// strings included), and fields already set. Unity's == treats a destroyed object
				// as unset.
				if (Array.IndexOf(skip, f.Name) >= 0 || !typeof(Object).IsAssignableFrom(type) || (f.GetValue(c) as Object) != null)
					continue;
				// Placeholder names follow "Owner.field", for example "PauseMenu.tutorialToggle".
				string name = c.name + "." + f.Name;
				if (type == typeof(Sprite))
					f.SetValue(c, Blank(name));
				else if (type == typeof(AudioClip))
					f.SetValue(c, Clip(name, 1f));
				else if (type == typeof(Material))
					f.SetValue(c, Mat(name));
				else if (typeof(Texture).IsAssignableFrom(type))
					f.SetValue(c, new Texture2D(4, 4) { name = name });
				else if (typeof(Component).IsAssignableFrom(type) && f.Name == char.ToLower(type.Name[0]) + type.Name.Substring(1) && c.GetComponent(type) != null)
					f.SetValue(c, c.GetComponent(type));
				else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
					f.SetValue(c, Part(c, name, type));
			}
		}

		static object Part(Component owner, string name, Type type)
		{
			// A part is a UI object if its owner is UI, its type is from UnityEngine.UI, or a
			// RectTransform is asked for.
			bool ui = owner.GetComponent<RectTransform>() != null || type.Namespace == "UnityEngine.UI" || type == typeof(RectTransform);
			GameObject go = Child(owner.gameObject, name);
			if (ui)
				go.AddComponent<RectTransform>();
			if (type == typeof(GameObject))
				return go;
			if (typeof(Transform).IsAssignableFrom(type))
				return go.transform;
			// Abstract field types cannot be added, so Collider, Renderer and Graphic become
			// BoxCollider, MeshRenderer and Image.
			Type concrete = type == typeof(Collider) ? typeof(BoxCollider) : type == typeof(Renderer) ? typeof(MeshRenderer) : type == typeof(Graphic) ? typeof(Image) : type;
			Component part = go.AddComponent(concrete);
			if (part is Renderer r)
				r.sharedMaterial = Mat(name);
			// Only the game's own components are filled recursively; Unity's built-in components
			// are left as added.
			if (part.GetType().Assembly == typeof(Player).Assembly)
				Fill(part);
			return part;
		}

		/// <summary>A new child object (a root when parent is null).</summary>
		public static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>A new UI child (with a RectTransform) carrying T.</summary>
		public static T UI<T>(GameObject parent, string name) where T : Component
		{
			GameObject go = Child(parent, name);
			// This replaces the plain Transform before T is added, so UI components find a
			// RectTransform.
			go.AddComponent<RectTransform>();
			return go.AddComponent<T>();
		}

		/// <summary>Adds T to the object while it is inactive, so the fields set here are read by its Awake and OnEnable.</summary>
		static T Before<T>(GameObject go, Action<T> set) where T : Component
		{
			// While inactive, the new component's Awake and OnEnable wait until the object is
			// activated again below.
			go.SetActive(false);
			T c = go.AddComponent<T>();
			set(c);
			// The object always ends active, even if it was inactive before the call.
			go.SetActive(true);
			return c;
		}

		static Button Button(Component menu, string name, UnityAction onClick)
		{
			// Named "Menu.XButton", the form Program's commands use to find buttons.
			Button button = UI<Button>(menu.gameObject, menu.name + "." + name);
			// The Image gives the button a graphic.
			button.gameObject.AddComponent<Image>();
			button.onClick.AddListener(onClick);
			return button;
		}

		/// <summary>Makes a filled GameObject field a button calling onClick.</summary>
		static void Wire(GameObject go, UnityAction onClick)
		{
			(go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddListener(onClick);
		}

		static TapCollider Tap(GameObject go, Collider collider)
		{
			TapCollider tap = go.AddComponent<TapCollider>();
			// The tap area is the collider passed in, not one looked up on the object.
			tap.tapCollider = collider;
			return tap;
		}

		static T Renderer<T>(GameObject go) where T : Renderer
		{
			T r = go.AddComponent<T>();
			// The material takes the object's name.
			r.sharedMaterial = Mat(go.name);
			return r;
		}

		static BonusPerRound.ValueShotSettings Shot(string name, int trigger, int extra)
		{
			// The sound and sprite are blank placeholders named after the tier.
			return new BonusPerRound.ValueShotSettings { name = name, triggerAmount = trigger, extra = extra, sound = Clip(name, 1f), sprite = Blank(name) };
		}

		public static Material Mat(string name)
		{
			// A new material using Unity's built-in Standard shader.
			return new Material(Shader.Find("Standard")) { name = name };
		}

		public static Sprite Blank(string name)
		{
			// A 4x4 texture with a centred pivot.
			Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}

		/// <summary>A silent clip of the given length.</summary>
		public static AudioClip Clip(string name, float seconds)
		{
			// Mono at 44100 Hz, not streamed, with the sample count truncated: 1.5 seconds gives
			// 66150 samples and 0.3 seconds gives 13230.
			return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
		}

		#endregion
	}
}
