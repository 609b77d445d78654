// Stand-in for Unity's Component and Behaviour: parts attached to a GameObject, forwarding the
// GameObject's name, tag and lookups; Behaviour adds enabled. Also the [RequireComponent] attribute.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
		public Transform transform { get { return _gameObject != null ? _gameObject.transform : null; } }
		public override string name { get { return _gameObject != null ? _gameObject.name : base.name; } set { _gameObject.name = value; } }
		/// <summary>Unity 5's retired shortcut (the game's Player hides it with its own field).</summary>
		[Obsolete("Property rigidbody has been deprecated. Use GetComponent<Rigidbody>() instead.")]
		public Component rigidbody { get { throw new NotSupportedException("rigidbody property has been deprecated"); } }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		/// <summary>For a MonoBehaviour on an active object, turning it on or off calls OnEnable or OnDisable.</summary>
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					Host.EnabledChanged(this);
				}
			}
		}

	}

	/// <summary>AddComponent also adds the named components when the object lacks them.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;

		public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
		{
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
			m_Type2 = requiredComponent3;
		}
	}
}
