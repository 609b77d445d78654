// Stand-in for Unity's Bounds: an axis-aligned box by centre and size.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the box as centre and half-size; size, min and max are read-only here, while Unity's
	/// can also be set.
	/// </summary>
	[Serializable]
	public struct Bounds
	{
		public Vector3 center;
		Vector3 _extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; _extents = size * 0.5f; }

		public Vector3 size { get { return _extents * 2f; } }
		public Vector3 min { get { return center - _extents; } }
		public Vector3 max { get { return center + _extents; } }

		void SetMinMax(Vector3 min, Vector3 max) { _extents = (max - min) * 0.5f; center = min + _extents; }
		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			SetMinMax(new Vector3(Math.Min(lo.x, point.x), Math.Min(lo.y, point.y), Math.Min(lo.z, point.z)),
				new Vector3(Math.Max(hi.x, point.x), Math.Max(hi.y, point.y), Math.Max(hi.z, point.z)));
		}

		public override string ToString() { return "Center: " + center + ", Extents: " + _extents; }
	}
}
