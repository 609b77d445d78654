// Stand-in for Unity's Object: the base of every engine object. Destroyed objects compare equal to
// null and convert to false; Destroy takes effect at the end of the frame; Instantiate copies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;

		[NonSerialized] internal int id = NextId();
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string _name = "";

		internal static int NextId() { return ++_nextId; }

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			return ReferenceEquals(a, b) || (!Alive(a) && !Alive(b));
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys the object (a whole GameObject with its children and components) at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (Alive(obj))
			{
				Host.QueueDestroy(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null)
			{
				return;
			}
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.scene = Host.DontDestroyScene;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, position, rotation); }

		/// <summary>The first component of type T on an active GameObject (or an active GameObject when T is GameObject).</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in Host.objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (go is T g)
				{
					found.Add(g);
				}
				foreach (Component c in go.components)
				{
					if (c is T t && !c.destroyed)
					{
						found.Add(t);
					}
				}
			}
			return found.ToArray();
		}
	}
}
