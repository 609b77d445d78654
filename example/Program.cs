// The start: Unity's part and no more. Registers the scenes, initialises GameSparks, loads the first
// scene and runs frames, printing the log. Input and screen are plain text lines on standard input:
//   wait SECONDS               run frames
//   mouse X Y [down|up]        move the pointer (screen pixels, 1080x1920), press or release it
//   send OBJECT MESSAGE [OTHER] what physics or input would send: OnTrigger* gets OTHER's collider,
//                              OnCollision* a Collision with OTHER, OnMouse* nothing
//   call OBJECT METHOD [ARG]   what a UI button wired to that public method does
//   touch [X Y [X2 Y2 ...]]    the fingers on the screen from the next frame on, one X Y pair each
//                              (screen pixels); no pairs lifts them all
//   screen                     the menus shown and the texts they show
// With no input it runs a few seconds and prints the screen. Lines starting with # are skipped.
// Objects by name:
//   menus (Canvas): MainMenu, MapMenu, SocialHUD, InGameHUD, PauseMenu, LevelMenu, LevelEndMenu,
//     LevelUpMenu, WorldCompletedMenu, IAPMenuLives, IAPMenuMoves, IAPMenuGems, IAPMenuSkins,
//     BallPurchaseMenu, NormalPurchaseMenu, PurchaseSucceededMenu, PurchaseFailedMenu, TutorialMenu,
//     NotificationMenu, FBConnectMenu, LoginFailedMenu, LoadingScreen; their parts are "Menu.field"
//     (e.g. PauseMenu.tutorialToggle) and their buttons "Menu.XButton" (e.g. LevelEndMenu.MenuButton).
//     InGameHUD also carries GameMenu (OpenPausePanel); MapMenu carries InviteButton and DEBUGMenu (LevelUp);
//     PauseMenu holds MusicSlider and SoundSlider; MainMenu.FacebookButton opens FBConnectMenu.
//   managers: ApplicationManager, PlayerData, MenuManager, PlayerStatus, AudioManager, Music, AdsManager
//   map: MainMenuManager, MapCamera, LevelButtonSpawner, LevelButton0..23 (the spawned buttons, by
//     index), DailyDiamond, Billboard (its BillboardSign), CityBackground
//   level: LevelManager, Player, PlayerTap (the ball's tap collider), TutorialHand, PanZoomCamera,
//     Coin1..Coin6, LevelGate, FinishArea, WallCollider<x>x<z>; in Level2 also SecretWallCollider,
//     TimedGate, TeleportA, TeleportB, Trap
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using GameSparks.Core;
using GameSparks.Platforms;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
	public static class Program
	{
		public static void Boot()
		{
			Host.Reset();
			Scenes.RegisterAll();
			GS.Initialise(new DefaultPlatform());
			Application.LoadLevel("CompanySplash");
		}

		public static void Main()
		{
			Host.LogWriter = Console.Out;
			Boot();

			bool any = false;
			if (Console.IsInputRedirected)
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
				{
					any = true;
					Run(line);
				}
			}
			if (!any)
			{
				Host.Step(5f);
				PrintScreen(Console.Out);
			}
		}

		/// <summary>Runs one command line; what it cannot do is printed.</summary>
		public static void Run(string line)
		{
			string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#"))
				return;
			Console.WriteLine("> " + line.Trim());
			try
			{
				switch (a[0])
				{
					case "wait":
						Host.Step(Number(a[1]));
						break;
					case "mouse":
						Input.SetMouse(new Vector3(Number(a[1]), Number(a[2]), 0f), a.Length > 3 ? a[3] == "down" : Input.GetMouseButton(0));
						break;
					case "send":
						Send(Find(a[1]), a[2], a.Length > 3 ? Find(a[3]) : null);
						break;
					case "call":
						Call(Find(a[1]), a[2], a.Length > 3 ? a[3] : null);
						break;
					case "touch":
						if (a.Length % 2 == 0)
							throw new ArgumentException("touch takes X Y pairs");
						Vector2[] fingers = new Vector2[a.Length / 2];
						for (int i = 0; i < fingers.Length; i++)
							fingers[i] = new Vector2(Number(a[2 * i + 1]), Number(a[2 * i + 2]));
						Input.SetTouches(fingers);
						break;
					case "screen":
						PrintScreen(Console.Out);
						break;
					default:
						Console.WriteLine("unknown command: " + a[0]);
						break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
			}
		}

		static float Number(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		/// <summary>An active object by name; LevelButtonN is the spawner's button N (the copies are all "(Clone)").</summary>
		public static GameObject Find(string name)
		{
			GameObject go = GameObject.Find(name);
			int index;
			if (go == null && name.StartsWith("LevelButton") && int.TryParse(name.Substring(11), out index)
				&& MainMenuManager.instance != null && MainMenuManager.instance.levelButtonSpawner.levelButtons != null
				&& index >= 0 && index < MainMenuManager.instance.levelButtonSpawner.levelButtons.Length)
			{
				go = MainMenuManager.instance.levelButtonSpawner.levelButtons[index].gameObject;
			}
			if (go == null)
				throw new ArgumentException("no active object named " + name);
			return go;
		}

		/// <summary>What Unity's physics or input would send to the object.</summary>
		public static void Send(GameObject go, string message, GameObject other)
		{
			object arg = null;
			if (other != null && message.StartsWith("OnTrigger"))
			{
				arg = other.GetComponent<Collider>();
			}
			else if (other != null && message.StartsWith("OnCollision"))
			{
				Rigidbody body = other.GetComponent<Rigidbody>();
				arg = new Collision
				{
					gameObject = other,
					collider = other.GetComponent<Collider>(),
					contacts = new[] { new ContactPoint { point = other.transform.position, normal = (other.transform.position - go.transform.position).normalized } },
					relativeVelocity = body != null ? body.velocity : Vector3.zero,
				};
			}
			go.SendMessage(message, arg);
		}

		/// <summary>Invokes the public method on the object's component that has it, the argument parsed as its parameter's type.</summary>
		public static void Call(GameObject go, string method, string arg)
		{
			int count = arg == null ? 0 : 1;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
				{
					if (m.Name != method || m.GetParameters().Length != count)
						continue;
					object[] args = count == 0 ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
					m.Invoke(mb, args);
					return;
				}
			}
			throw new ArgumentException(go.name + " has no public " + method + " taking " + count + " argument(s)");
		}

		/// <summary>The loaded level and the map's level buttons, then each shown menu with the texts it shows.</summary>
		public static void PrintScreen(TextWriter output)
		{
			output.WriteLine("== screen: " + Application.loadedLevelName);
			if (MainMenuManager.instance != null && MainMenuManager.instance.levelButtonSpawner.IsInitialized())
			{
				LevelButton[] buttons = MainMenuManager.instance.levelButtonSpawner.levelButtons;
				int unlocked = 0;
				foreach (LevelButton button in buttons)
					unlocked += button.GetComponent<TapCollider>().tapCollider.enabled ? 1 : 0;
				output.WriteLine("level buttons: " + buttons.Length + ", unlocked: " + unlocked);
			}
			foreach (Menu menu in Object.FindObjectsOfType<Menu>())
			{
				if (!menu.isShown)
					continue;
				output.WriteLine("[" + menu.name + "]");
				foreach (Text text in menu.GetComponentsInChildren<Text>())
				{
					if (text.enabled && text.text.Length > 0)
						output.WriteLine("  " + text.name.Replace(menu.name + ".", "") + ": " + text.text);
				}
			}
		}
	}
}
