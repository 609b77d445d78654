using UnityEngine;

/// <summary>
/// Easing helpers. Each takes a start value and the change from it (not an end point), and t from
/// 0 to 1.
/// </summary>
public static class MathUtils
{
	public static Vector3 EaseInOutSine(Vector3 start, Vector3 change, float t)
	{
		return start + change * EaseInOutSine(t);
	}

	public static Vector4 EaseInOutSine(Vector4 start, Vector4 change, float t)
	{
		return start + change * EaseInOutSine(t);
	}

	static float EaseInOutSine(float t)
	{
		return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
	}
}
