// Not a Unity type: Unity's player loop and scene registry for the example and the tests. Frame()
// runs one frame of 1/60 s the way Unity orders it; RegisterScene gives a scene name the code that
// builds it; Reset clears everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Every line logged through Debug.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>Also receives each logged line when set (the example sets Console.Out).</summary>
		public static TextWriter LogWriter;

		internal const string DontDestroyScene = "DontDestroyOnLoad";
		const float FrameTime = 1f / 60f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly List<Object> _destroyQueue = new List<Object>();
		static readonly List<PendingLoad> _loads = new List<PendingLoad>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> _methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static bool _inFrame;
		static string _buildingScene;
		static List<GameObject> _built;
		static double _time, _fixedTime;

		class PendingLoad
		{
			public string name;
			public bool additive;
			public AsyncOperation op;
			public int frame;
		}

		public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

		/// <summary>Runs frames until at least this much unscaled time has passed.</summary>
		public static void Step(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		/// <summary>One frame: time, touches, Start, fixed steps, Update, coroutines, LateUpdate, end of frame, destroys, loads.</summary>
		public static void Frame()
		{
			_inFrame = true;
			Time.frameCount++;
			Time.unscaledDeltaTime = FrameTime;
			Time.unscaledTime += FrameTime;
			Time._deltaTime = FrameTime * Time.timeScale;
			_time += Time._deltaTime;
			Time._time = (float)_time;
			Input.NextFrame();

			try
			{
				RunStarts();
				while (_fixedTime + Time.fixedDeltaTime <= _time + 1e-6)
				{
					_fixedTime += Time.fixedDeltaTime;
					Time._fixedTime = (float)_fixedTime;
					Time.inFixedStep = true;
					try
					{
						Broadcast("FixedUpdate");
						Physics.Simulate(Time.fixedDeltaTime);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
					finally
					{
						Time.inFixedStep = false;
					}
				}
				RunStarts();
				Broadcast("Update");
				Coroutines.RunUpdatePass();
				Broadcast("LateUpdate");
				Coroutines.RunEndOfFramePass();
				ProcessDestroys();
				ProcessLoads();
				Input.mouseScrollDelta = Vector2.zero;
			}
			finally
			{
				_inFrame = false;
			}
		}

		/// <summary>Forgets every object, scene, coroutine and setting at once (no OnDisable/OnDestroy), for a fresh test.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			objects.Clear();
			_behaviours.Clear();
			Coroutines.running.Clear();
			_destroyQueue.Clear();
			_loads.Clear();
			_scenes.Clear();
			_inFrame = false;
			_buildingScene = null;
			_built = null;
			_time = _fixedTime = 0;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			PlayerPrefs.DeleteAll();
			Application.Reset();
			Log.Clear();
		}

		/// <summary>
		/// Makes a built object a prefab asset, as a prefab is in the Unity project: out of every scene (not
		/// found, not updated, not destroyed by loads, inactive in hierarchy), to be copied by Instantiate.
		/// </summary>
		public static GameObject MakePrefab(GameObject go)
		{
			bool was = go.activeInHierarchy;
			go.transform.Detach();
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.asset = true;
				objects.Remove(t.gameObject);
			}
			ActiveChanged(go, was);
			return go;
		}

		internal static void Write(string line)
		{
			Log.Add(line);
			if (LogWriter != null)
			{
				LogWriter.WriteLine(line);
			}
		}

		#region Objects and lifecycle

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			go.scene = _buildingScene ?? Application.loadedLevelName;
			if (_built != null)
			{
				go.loading = true;
				_built.Add(go);
			}
		}

		internal static void Track(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				_behaviours.Add(mb);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			Track(c);
			if (c is MonoBehaviour mb && !c.gameObject.loading && c.gameObject.activeInHierarchy)
			{
				Awaken(mb);
			}
		}

		// Awake once, then OnEnable when enabled and still active.
		static void Awaken(MonoBehaviour mb)
		{
			if (mb.destroyed)
			{
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null, false);
			}
			if (mb._enabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.live = true;
				Call(mb, "OnEnable", null, false);
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			Coroutines.StopAll(mb);
			if (mb.live)
			{
				mb.live = false;
				Call(mb, "OnDisable", null, false);
			}
		}

		/// <summary>Runs Awake/OnEnable down a hierarchy that has just become active.</summary>
		internal static void Activate(GameObject go)
		{
			if (go.loading || go.destroyed)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && go.activeInHierarchy)
				{
					Awaken(mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf && go.activeInHierarchy)
				{
					Activate(child.gameObject);
				}
			}
		}

		// OnDisable and coroutine stops down a hierarchy that has just become inactive.
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					Sleep(mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					Deactivate(child.gameObject);
				}
			}
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was != now)
			{
				if (now)
				{
					Activate(go);
				}
				else
				{
					Deactivate(go);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || mb.gameObject.loading || !mb.gameObject.activeInHierarchy)
			{
				return;
			}
			if (mb._enabled)
			{
				Awaken(mb);
			}
			else if (mb.live)
			{
				mb.live = false;
				Call(mb, "OnDisable", null, false);
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb.live && !mb.started && !mb.destroyed)
				{
					mb.started = true;
					if (Call(mb, "Start", null, false) is IEnumerator routine && !mb.destroyed)
					{
						mb.StartCoroutine(routine);
					}
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb.live && mb.started && !mb.destroyed)
				{
					Call(mb, message, null, false);
				}
			}
		}

		/// <summary>
		/// Calls the named method, whatever its access, declared on the target's class or the nearest base
		/// that has it; with allowArg a one-parameter method receives arg. Exceptions are logged as Unity does.
		/// </summary>
		internal static object Call(object target, string name, object arg, bool allowArg)
		{
			MethodInfo m = FindMethod(target.GetType(), name, allowArg);
			if (m == null)
			{
				return null;
			}
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		static MethodInfo FindMethod(Type type, string name, bool allowArg)
		{
			var key = (type, name, allowArg);
			MethodInfo found;
			if (_methods.TryGetValue(key, out found))
			{
				return found;
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(flags))
				{
					int n = m.GetParameters().Length;
					if (m.Name == name && !m.IsGenericMethodDefinition && (n == 0 || (allowArg && n == 1)))
					{
						found = m;
						if (n == (allowArg ? 1 : 0))
						{
							break;
						}
					}
				}
			}
			_methods[key] = found;
			return found;
		}

		#endregion

		#region Destroy

		internal static void QueueDestroy(Object o) { _destroyQueue.Add(o); }

		static void ProcessDestroys()
		{
			while (_destroyQueue.Count > 0)
			{
				Object[] batch = _destroyQueue.ToArray();
				_destroyQueue.Clear();
				foreach (Object o in batch)
				{
					DestroyNow(o);
				}
			}
			Prune();
		}

		static void Prune()
		{
			objects.RemoveAll(g => g.destroyed);
			_behaviours.RemoveAll(b => b.destroyed);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed)
			{
				return;
			}
			if (o is GameObject go)
			{
				go.transform.Detach();
				DestroyTree(go);
			}
			else if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (o is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				o.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Sleep(mb);
				if (mb.awoken)
				{
					Call(mb, "OnDestroy", null, false);
				}
			}
			c.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					Sleep(mb);
				}
			}
			foreach (Component c in go.components.ToArray())
			{
				DestroyComponent(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			go.destroyed = true;
		}

		#endregion

		#region Scenes

		/// <summary>False (with Unity's error) when no scene of that name is registered.</summary>
		internal static bool RequestLoad(string name, bool additive, AsyncOperation op)
		{
			if (!_scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			if (op == null && !_inFrame)
			{
				LoadNow(name, additive);
			}
			else
			{
				_loads.Add(new PendingLoad { name = name, additive = additive, op = op, frame = Time.frameCount });
			}
			return true;
		}

		// Loads asked for during a frame happen at its end (with the ones their Awakes ask for); async
		// ones at the end of a later frame.
		static void ProcessLoads()
		{
			PendingLoad load;
			while ((load = _loads.Find(l => l.op == null || Time.frameCount > l.frame)) != null)
			{
				_loads.Remove(load);
				LoadNow(load.name, load.additive);
				if (load.op != null)
				{
					load.op.isDone = true;
				}
			}
		}

		static void LoadNow(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (!go.destroyed && go.transform.parent == null && go.scene != DontDestroyScene)
					{
						DestroyTree(go);
					}
				}
				Prune();
				Application.loadedLevelName = name;
			}
			string outerScene = _buildingScene;
			List<GameObject> outerBuilt = _built;
			List<GameObject> built = _built = new List<GameObject>();
			_buildingScene = name;
			try
			{
				_scenes[name]();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				_buildingScene = outerScene;
				_built = outerBuilt;
			}
			// Unity wakes a loaded scene's objects once it is all there.
			foreach (GameObject go in built)
			{
				go.loading = false;
			}
			foreach (GameObject go in built)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour mb && go.activeInHierarchy)
					{
						Awaken(mb);
					}
				}
			}
		}

		#endregion
	}
}
