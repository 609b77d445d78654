using UnityEngine;

/// <summary>
/// Rolls the target as a ball would roll along its rigidbody's motion: about the axis
/// Cross(up, velocity), by the distance moved over the ball's radius.
/// </summary>
public class RotateWithRigidbody : MonoBehaviour
{
	public Transform target;

	Rigidbody _rigidbody;
	SphereCollider _sphere;

	void OnEnable()
	{
		_rigidbody = GetComponentInParent<Rigidbody>();
		_sphere = _rigidbody.GetComponent<SphereCollider>();
	}

	void Update()
	{
		Vector3 velocity = _rigidbody.velocity;
		Vector3 axis = Vector3.Cross(Vector3.up, velocity);
		if(axis.sqrMagnitude <= 0f)
		{
			return;
		}

		float distance = velocity.magnitude * Time.deltaTime;
		float angle = distance / _sphere.radius * Mathf.Rad2Deg;
		target.rotation = Quaternion.AngleAxis(angle, axis.normalized) * target.rotation;
	}
}
