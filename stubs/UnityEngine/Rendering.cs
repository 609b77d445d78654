// Stand-in for Unity's renderers, lights, render settings, gizmos and movie playback: they keep
// their state and draw or play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;

		/// <summary>
		/// The renderer's own material: the first read copies the shared material and uses the copy
		/// from then on, as Unity does. Setting it sets the shared material.
		/// </summary>
		public Material material
		{
			get
			{
				if (sharedMaterial != null && sharedMaterial.owner != this)
				{
					sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)", owner = this };
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component { }

	public class TrailRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> _positions = new List<Vector3> { Vector3.zero, new Vector3(0, 0, 1) };

		public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		/// <summary>Plays nothing; the call returns at once, as on a device without the movie.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			return false;
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public int maxParticles = 1000;
		/// <summary>Particles emitted so far; nothing ages them away.</summary>
		public int particleCount { get; private set; }
		// Unity's systems play on awake by default.
		bool _playing = true;

		public bool isPlaying { get { return _playing; } }

		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }

		public void Emit(int count)
		{
			particleCount = Mathf.Min(particleCount + count, maxParticles);
		}
	}
}
