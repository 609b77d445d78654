// Stand-in for Unity's Transform: position, rotation and scale in a parent/child hierarchy, with
// world values computed through the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;
		/// <summary>
		/// Unity's Transform lets callers read and write localScale, but this stub has no public
		/// scale member, so the local scale changes only in SetParent (which keeps the world scale)
		/// and CopyFrom.
		/// </summary>
		Vector3 _localScale = Vector3.one;
		[NonSerialized] Transform _parent;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		/// <summary>World scale, ignoring the skew that rotated parents with uneven scale would give.</summary>
		public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }

		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException saying the transform child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>Re-parents; with worldPositionStays the world position, rotation and scale are kept.</summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent)
			{
				return;
			}
			for (Transform t = p; t != null; t = t._parent)
			{
				if (t == this)
				{
					return;
				}
			}
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			string oldScene = root.gameObject.scene;
			if (_parent != null)
			{
				_parent.children.Remove(this);
			}
			_parent = p;
			if (p != null)
			{
				p.children.Add(this);
			}
			else
			{
				gameObject.scene = oldScene;
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Host.ActiveChanged(gameObject, was);
		}

		static float Div(float a, float b) { return b != 0f ? a / b : a; }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent == null ? v : _parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = _parent == null ? p : _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(_localRotation) * (local - _localPosition);
			return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(d, worldUp);
			}
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }

		// Takes over another transform's values and place in the hierarchy (a plain Transform replaced by a RectTransform).
		internal void CopyFrom(Transform old)
		{
			_localPosition = old._localPosition;
			_localRotation = old._localRotation;
			_localScale = old._localScale;
			_parent = old._parent;
			if (_parent != null)
			{
				_parent.children[_parent.children.IndexOf(old)] = this;
			}
			children = old.children;
			foreach (Transform c in children)
			{
				c._parent = this;
			}
			old.children = new List<Transform>();
			old._parent = null;
		}

		// Places a copy under its parent without any lifecycle calls (used by Instantiate).
		internal void AttachCopy(Transform p)
		{
			_parent = p;
			p.children.Add(this);
		}

		internal void Detach()
		{
			if (_parent != null)
			{
				_parent.children.Remove(this);
				_parent = null;
			}
		}
	}
}
