// Stand-in for Unity's physics: no collision engine. Rigidbodies keep their velocity and drag,
// take forces by ForceMode and move by their velocity each fixed step; raycasts hit nothing.
// Contacts reach the game only as messages sent by a test or the example.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag;
		public float mass = 1f;
		bool _isKinematic;

		/// <summary>A body made kinematic loses its velocity; forces do not move it.</summary>
		public bool isKinematic
		{
			get { return _isKinematic; }
			set { _isKinematic = value; if (value) velocity = Vector3.zero; }
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (_isKinematic)
				return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		/// <summary>Only the linear part: no angular motion is simulated.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}

		/// <summary>One fixed step: drag slows each free body, then it moves by its velocity.</summary>
		public static void Simulate(float step)
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				if (body.isKinematic || !body.gameObject.activeInHierarchy)
					continue;
				body.velocity *= Mathf.Clamp01(1f - body.drag * step);
				body.transform.position += body.velocity * step;
			}
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			// The project's user layers.
			{ "Wall", 8 }, { "Collectible", 9 }, { "RequiredCollectible", 10 },
		};

		public static int NameToLayer(string layerName)
		{
			int layer;
			return Layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}
}
