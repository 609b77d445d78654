// Stand-in for Unity's audio: clips, sources and mixers keep their state and make no sound. A
// source counts as playing from Play until its clip has run out in unscaled time.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		AudioClip() { }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		bool _playing;
		float _startTime;

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			_playing = true;
			_startTime = Time.unscaledTime + delay;
		}

		public void Stop() { _playing = false; }

		/// <summary>
		/// True while started and not stopped, until the clip has played through (the pitch sets the
		/// speed); always while looping. A disabled source plays nothing.
		/// </summary>
		public bool isPlaying
		{
			get
			{
				if (!_playing || clip == null || !enabled || !gameObject.activeInHierarchy)
					return false;
				return loop || pitch <= 0f || Time.unscaledTime < _startTime + clip.length / pitch;
			}
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> _values = new Dictionary<string, float>();
		readonly Dictionary<string, AudioMixerSnapshot> _snapshots = new Dictionary<string, AudioMixerSnapshot>();

		/// <summary>The snapshot last transitioned to.</summary>
		public AudioMixerSnapshot currentSnapshot { get; internal set; }

		public bool SetFloat(string name, float value)
		{
			_values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return _values.TryGetValue(name, out value);
		}

		public AudioMixerSnapshot FindSnapshot(string name)
		{
			AudioMixerSnapshot snapshot;
			if (!_snapshots.TryGetValue(name, out snapshot))
			{
				snapshot = new AudioMixerSnapshot(this) { name = name };
				_snapshots[name] = snapshot;
			}
			return snapshot;
		}
	}

	public class AudioMixerSnapshot : Object
	{
		public AudioMixer audioMixer { get; private set; }

		internal AudioMixerSnapshot(AudioMixer mixer) { audioMixer = mixer; }

		public void TransitionTo(float timeToReach)
		{
			audioMixer.currentSnapshot = this;
		}
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer;
	}
}
