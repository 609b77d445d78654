// Stand-in for Unity's Input (mouse, keys, touches) with the Touch, TouchPhase and KeyCode types.
// Nothing reads a device: a test or the example sets the values (the Set... methods); a press or
// release set between frames shows as Down/Up during the next frame only, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// For each button or key: held now, and the frames in which it went down or up.
		class State { public bool held; public int downFrame = -1, upFrame = -1; }

		static Dictionary<int, State> _mouse = new Dictionary<int, State>();
		static Dictionary<KeyCode, State> _keys = new Dictionary<KeyCode, State>();
		static Touch[] _touches = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		/// <summary>Scroll of the next frame; the player loop clears it after that frame.</summary>
		public static Vector2 mouseScrollDelta { get; set; }

		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static int touchCount { get { return _touches.Length; } }
		public static Touch GetTouch(int index) { return _touches[index]; }

		public static bool GetMouseButton(int button) { return Get(_mouse, button).held; }
		public static bool GetKeyDown(KeyCode key) { return Get(_keys, key).downFrame == Time.frameCount; }

		/// <summary>Moves the mouse and presses or releases a button (0 by default).</summary>
		public static void SetMouse(Vector3 position, bool down, int button = 0)
		{
			mousePosition = position;
			Set(Get(_mouse, button), down);
		}

		public static void SetKey(KeyCode key, bool down) { Set(Get(_keys, key), down); }

		/// <summary>The touches seen from now on (none when called without arguments).</summary>
		public static void SetTouches(params Touch[] touches) { _touches = touches ?? new Touch[0]; }

		static State Get<K>(Dictionary<K, State> map, K key)
		{
			State s;
			if (!map.TryGetValue(key, out s))
			{
				s = map[key] = new State();
			}
			return s;
		}

		static void Set(State s, bool down)
		{
			if (s.held != down)
			{
				s.held = down;
				if (down)
				{
					s.downFrame = Time.frameCount + 1;
				}
				else
				{
					s.upFrame = Time.frameCount + 1;
				}
			}
		}

		internal static void Reset()
		{
			_mouse.Clear();
			_keys.Clear();
			_touches = new Touch[0];
			mousePosition = Vector3.zero;
			mouseScrollDelta = Vector2.zero;
		}
	}
}
