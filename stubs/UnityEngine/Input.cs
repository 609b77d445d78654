// Stand-in for Unity's Input (mouse, keys, touches) with the Touch, TouchPhase and KeyCode types.
// Nothing reads a device: a test or the example sets the values (the Set... methods); a press or
// release set between frames shows as Down/Up during the next frame only, as in Unity. Touches are
// the fingers' positions; each frame gives them Unity's phase, deltaPosition and tapCount.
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
		// The fingers held from the next frame on, by fingerId; the last lifted touch, for tapCount.
		static Vector2[] _fingers = new Vector2[0];
		static Touch _lastEnded;
		static float _lastEndedTime = float.NegativeInfinity;
		const float TapTime = 0.3f, TapDistance = 100f;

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

		/// <summary>The fingers on the screen from the next frame on, one position each (none lifts them all).</summary>
		public static void SetTouches(params Vector2[] fingers) { _fingers = fingers ?? new Vector2[0]; }

		/// <summary>
		/// The player loop's input step at the start of a frame: a new finger Began, a held one Moved by
		/// deltaPosition or is Stationary, a lifted one shows Ended this frame only. A touch beginning near
		/// the last lifted one within TapTime (unscaled) counts one more tap.
		/// </summary>
		internal static void NextFrame()
		{
			var now = new List<Touch>();
			for (int i = 0; i < _fingers.Length; i++)
			{
				Touch t = new Touch { fingerId = i, position = _fingers[i], tapCount = 1, phase = TouchPhase.Began };
				int held = System.Array.FindIndex(_touches, p => p.fingerId == i && p.phase != TouchPhase.Ended);
				if (held >= 0)
				{
					t.deltaPosition = t.position - _touches[held].position;
					t.tapCount = _touches[held].tapCount;
					t.phase = t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
				}
				else if (Time.unscaledTime - _lastEndedTime <= TapTime && Vector2.Distance(t.position, _lastEnded.position) <= TapDistance)
				{
					t.tapCount = _lastEnded.tapCount + 1;
				}
				now.Add(t);
			}
			foreach (Touch p in _touches)
			{
				if (p.fingerId >= _fingers.Length && p.phase != TouchPhase.Ended)
				{
					_lastEnded = new Touch { fingerId = p.fingerId, position = p.position, tapCount = p.tapCount, phase = TouchPhase.Ended };
					_lastEndedTime = Time.unscaledTime;
					now.Add(_lastEnded);
				}
			}
			_touches = now.ToArray();
		}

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
			_fingers = new Vector2[0];
			_lastEndedTime = float.NegativeInfinity;
			mousePosition = Vector3.zero;
			mouseScrollDelta = Vector2.zero;
		}
	}
}
