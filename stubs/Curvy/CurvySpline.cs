// Stand-in for Curvy's CurvySpline component: its control points are its child transforms, in child
// order, joined by straight segments. Distances are measured along that path and clamped to its ends.
using UnityEngine;

public class CurvySpline : MonoBehaviour
{
	/// <summary>The world point the given distance along the path.</summary>
	public Vector3 InterpolateByDistance(float distance)
	{
		Transform t = transform;
		Vector3 prev = t.GetChild(0).position;
		for (int i = 1; i < t.childCount; i++)
		{
			Vector3 next = t.GetChild(i).position;
			float seg = (next - prev).magnitude;
			if (distance <= seg)
				return distance <= 0f ? prev : prev + (next - prev) * (distance / seg);
			distance -= seg;
			prev = next;
		}
		return prev;
	}

	/// <summary>The fraction 0..1 of the path's length that the distance covers.</summary>
	public float DistanceToTF(float distance)
	{
		float length = PathLength();
		if (length <= 0f)
			return 1f;
		return Mathf.Clamp01(distance / length);
	}

	float PathLength()
	{
		Transform t = transform;
		float length = 0f;
		for (int i = 1; i < t.childCount; i++)
			length += (t.GetChild(i).position - t.GetChild(i - 1).position).magnitude;
		return length;
	}
}
