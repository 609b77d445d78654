// Stand-in for Unity's GameObject: a named, tagged object in a scene with a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal Transform _transform;
		[NonSerialized] internal bool _activeSelf = true;
		/// <summary>The scene this object belongs to (meaningful for roots).</summary>
		[NonSerialized] internal string scene;
		/// <summary>Set while a scene builder runs: Awake and OnEnable wait until the builder is done.</summary>
		[NonSerialized] internal bool loading;
		/// <summary>A prefab asset (Host.MakePrefab): in no scene and never active there.</summary>
		[NonSerialized] internal bool asset;

		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool withTransform)
		{
			this.name = name;
			Host.Register(this);
			if (withTransform)
			{
				Attach(new Transform());
			}
		}

		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get { return _activeSelf && !destroyed && !asset && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public GameObject gameObject { get { return this; } }

		public void SetActive(bool value)
		{
			if (_activeSelf == value || destroyed)
			{
				return;
			}
			bool was = activeInHierarchy;
			_activeSelf = value;
			Host.ActiveChanged(this, was);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		internal void Attach(Component c)
		{
			c.gameObject = this;
			if (c is Transform t)
			{
				_transform = t;
				components.Insert(0, t);
			}
			else
			{
				components.Add(c);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the component and the ones its [RequireComponent] attributes ask for; Awake and OnEnable run at once on an active object.</summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (r != null && !r.IsAbstract && GetComponent(r) == null)
					{
						AddComponent(r);
					}
				}
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return type.IsInstanceOfType(_transform) ? _transform : ReplaceTransform((Transform)Activator.CreateInstance(type));
			}
			var c = (Component)Activator.CreateInstance(type);
			Attach(c);
			Host.ComponentAdded(c);
			return c;
		}

		// A RectTransform takes the plain Transform's place, keeping its values and hierarchy.
		Transform ReplaceTransform(Transform t)
		{
			Transform old = _transform;
			t.CopyFrom(old);
			components[0] = t;
			t.gameObject = this;
			_transform = t;
			old.destroyed = true;
			return t;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
			{
				if (c is T t && !c.destroyed)
				{
					list.Add(t);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>This object's and its descendants' components, depth first.</summary>
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			list.AddRange(GetComponents<T>());
			foreach (Transform child in _transform.children)
			{
				child.gameObject.CollectInChildren(list, includeInactive);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t.parent)
			{
				if (t.gameObject.activeInHierarchy)
				{
					T c = t.gameObject.GetComponent<T>();
					if (c != null)
					{
						return c;
					}
				}
			}
			return default(T);
		}

		/// <summary>
		/// Calls the named method (any access, declared on the class or a base) on every MonoBehaviour of
		/// this object; a one-parameter method receives value.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb && !c.destroyed)
				{
					Host.Call(mb, methodName, value, true);
				}
			}
		}

		/// <summary>The first active GameObject with this name.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.objects)
			{
				if (!go.destroyed && go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}
	}
}
