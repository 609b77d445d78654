using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Object that controls the UI slider allowing the user to control the music.
/// </summary>
public class MusicSlider : MonoBehaviour
{
	/// <summary>
	/// ON Sprite.
	/// </summary>
	public Sprite toggleOn;

	/// <summary>
	/// OFF Sprite.
	/// </summary>
	public Sprite toggleOff;

	/// <summary>
	/// The UI element displaying the ON/OFF button.
	/// </summary>
	public Image toggleImage;

	/// <summary>
	/// UI Slider component.
	/// </summary>
    public Slider slider;

	/// <summary>
	/// Sets the music volume in the audio manager.
	/// </summary>
	/// <param name="val">Music volume to change to.</param>
    public void SetMusic(float val)
    {
        AudioManager.instance.SetMusicVolume(val);
    }

	/// <summary>
	/// Calls on the AudioManager to toggle the music volume on/off.
	/// </summary>
    public void ToggleMusic()
    {
        AudioManager.instance.ToggleMusic();
    }

	/// <summary>
	/// Syncs the element UI with the music volume. Calls ToggleImage().
	/// </summary>
	void Update()
	{
		// The slider is rewritten every frame from the AudioManager, so the stored volume always
		// wins. Assigning a different value raises the slider's change event.
		slider.value = AudioManager.instance.GetMusicVolume();
		ToggleImage();
	}

	/// <summary>
	/// Toggles the image based on the status of music.
	/// </summary>
	void ToggleImage()
	{
		// The sprite follows the muted flag, not the slider's value.
		toggleImage.sprite = AudioManager.instance.IsMusicMuted() ? toggleOff : toggleOn;
	}
}
