/*
 * Holds the shared instance that maps 0–1 music and sound slider values onto the mixer's exposed
 * parameters. It also switches between the default and paused snapshots and saves every volume and
 * mute change to PlayerPrefs. Any volume below 0.01 counts as muted and is sent to the mixer as
 * the minimum level.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

public class AudioManager : MonoBehaviour {

	#region Structs n Enums
	#endregion

	#region Public Variables

	public static AudioManager instance;

	public AudioMixer mainMixer;

	public AudioMixerGroup sfxGroup, musicGroup;

	[Range(-80, 0)] public float maxVolumeDecibels;
	[Range(-80, 0)] public float minVolumeDecibels = -80;

	#endregion

	#region Private Variables

	AudioMixerSnapshot defaultSnapshot, pausedSnapshot;

	float _maxVolumeLog;
	float _minVolumeLog;

	float _musicVolume;
	float _soundVolume;

	bool _musicMuted;
	bool _soundMuted;

	#endregion

	#region Core Methods

	void Awake() {
		instance = this;

		defaultSnapshot = mainMixer.FindSnapshot("Snapshot");
		pausedSnapshot = mainMixer.FindSnapshot("Paused");

		// calculate the range of values(since for some reason its a log)
		_maxVolumeLog = Mathf.Log10(Mathf.Max(1, Mathf.Abs(maxVolumeDecibels)));
		_minVolumeLog = Mathf.Log10(Mathf.Max(1, Mathf.Abs(minVolumeDecibels)));

		// Restoring the saved volumes through the setters also recomputes the mute flags and
		// writes them back; on a first run both volumes default to full.
		SetMusicVolume(PlayerPrefs.GetFloat("MusicVolume", 1));
		SetSoundVolume(PlayerPrefs.GetFloat("SoundVolume", 1));

		_musicMuted = PlayerPrefs.GetInt("MusicMuted", 0) == 1;
		_soundMuted = PlayerPrefs.GetInt("SoundMuted", 0) == 1;
	}

	#endregion

	#region Shared Methods

	public void TransitionToDefault(float time) {
		defaultSnapshot.TransitionTo(time);
	}

	public void TransitionToPause(float time) {
		pausedSnapshot.TransitionTo(time);
	}

	public bool IsMusicMuted() {
		return _musicMuted;
	}

	public bool IsSoundMuted() {
		return _soundMuted;
	}

	public void ToggleMusic() {
		if (!_musicMuted) {
			MuteMusic();
		}
	}

	public void ToggleSound() {
		if (!_soundMuted) {
			MuteSound();
		}
	}

	public void MuteMusic() {
		_musicMuted = true;
		SetMusicVolume(0);

	}

	public void MuteSound() {
		_soundMuted = true;
		SetSoundVolume(0);

	}

	public void SetMusicVolume(float val) {
		_musicVolume = val;

		// Any value under 0.01, negatives included, counts as muted, and the mixer then gets the
		// level for 0.
		if (_musicVolume < 0.01f) {
			_musicMuted = true;
		} else {
			_musicMuted = false;
		}

		if (!_musicMuted) {
			mainMixer.SetFloat("MusicVolume", GetVolume(val, _minVolumeLog, _maxVolumeLog));
		} else {
			mainMixer.SetFloat("MusicVolume", GetVolume(0, _minVolumeLog, _maxVolumeLog));

		}

		PlayerPrefs.SetFloat("MusicVolume", _musicVolume);
		PlayerPrefs.SetInt("MusicMuted", _musicMuted ? 1 : 0);
		PlayerPrefs.Save();
	}

	public float GetMusicVolume() {
		return _musicVolume;
	}

	public void SetSoundVolume(float val) {
		_soundVolume = val;

		if (_soundVolume < 0.01f) {
			_soundMuted = true;
		} else {
			_soundMuted = false;
		}

		if (!_soundMuted) {
			mainMixer.SetFloat("SoundVolume", GetVolume(val, _minVolumeLog, _maxVolumeLog));
		} else {
			mainMixer.SetFloat("SoundVolume", GetVolume(0, _minVolumeLog, _maxVolumeLog));
		}
		PlayerPrefs.SetFloat("SoundVolume", _soundVolume);
		PlayerPrefs.SetInt("SoundMuted", _soundMuted ? 1 : 0);
		PlayerPrefs.Save();
	}
	public float GetSoundVolume() {
		return _soundVolume;
	}

	#endregion

	#region Async Methods
	#endregion

	#region Private Methods

	float GetVolume(float val, float min, float max) {
		// Interpolates the exponent between the two log magnitudes and negates the power to give
		// decibels. With minVolumeDecibels at -80 and maxVolumeDecibels at 0, min is about 1.90
		// and max is 0. So val 1 gives -1 dB, val 0 gives -80 dB and val 0.5 gives about -8.9 dB.
		return -Mathf.Pow(10, min + (val * (max - min)));
	}

	float GetVolumeNormalized(float volume, float min, float max) {
		return Mathf.Abs((min + (max - volume)) / (max - min));
	}

	#endregion

	#region Editor Only
	#endregion

}
