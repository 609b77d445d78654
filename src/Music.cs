using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls the background music in all menus (some exceptions).
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Music : MonoBehaviour
{
    /// <summary>
    /// A serializable struct that stores song information.
    /// </summary>
    [Serializable]
    public struct Song
    {
        /// <summary>
        /// Song audio clip.
        /// </summary>
        public AudioClip song;

        /// <summary>
        /// Song volume.
        /// </summary>
        [Range(0, 1)]
        public float volume;
    }

    /// <summary>
    /// Songs in the menu.
    /// </summary>
    public Song[] songs;

    /// <summary>
    /// Audiosource of the menu music.
    /// </summary>
    private AudioSource _audio;

    /// <summary>
    /// Index of the last played song.
    /// </summary>
    private int _lastIndex;

    /// <summary>
    /// Sets up variables and calls the song routine.
    /// </summary>
    void Start()
    {
        _audio = GetComponent<AudioSource>();
        // With looping off, isPlaying turns false when a clip ends, which lets the routine pick
        // the next song.
        _audio.loop = false;

        _lastIndex = -1;

        StartCoroutine(PlayRandomSong());
    }

    /// <summary>
    /// Plays a random song from the list forever.
    /// </summary>
    /// <returns>IEnumerator; generic.</returns>
    IEnumerator PlayRandomSong()
    {
        while (true)
        {
            int index = 0;
            do
            {
                // A song is re-picked until it differs from the last one. With an empty songs
                // array, songs[index] below throws.
                index = UnityEngine.Random.Range(0, songs.Length);
            } while (index == _lastIndex);

            // The last index is remembered only with two or more songs. With a single song,
            // storing 0 would make the do-while above loop forever.
            if (songs.Length > 1)
                _lastIndex = index;

            _audio.clip = songs[index].song;
            _audio.volume = songs[index].volume;
            _audio.Play();

            // Pausing or stopping the AudioSource also makes isPlaying false, which starts the
            // next song.
            while (_audio.isPlaying)
                yield return new WaitForEndOfFrame();
        }
    }
}
