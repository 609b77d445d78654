/*
 * Checks the audio mixer volumes and their stored preferences, the music player's song changes,
 * and several visual effect components, each through the values it leaves on the live scene. Db
 * reads an exposed mixer parameter in decibels. New and Radio build extra components whose fields
 * are filled in before they start up. Until counts frames so that tile and sprite steps can be
 * timed.
 */
using System;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AudioAndEffectsTests : GameTest
{
	/// <summary>
	/// The GetFloat result is asserted, so a parameter name the mixer does not expose fails the
	/// test instead of reading as 0.
	/// </summary>
	static float Db(string name)
	{
		float v;
		Assert.True(AudioManager.instance.mainMixer.GetFloat(name, out v));
		return v;
	}

	/// <summary>An inactive object, so fields are set before Awake/OnEnable.</summary>
	static GameObject New(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Builds one song per given length, named S0, S1 and so on, each at volume 1, and activates
	/// the object only after the array is filled. The object name carries the song count, so
	/// Radio(0.5f, 0.5f) and Radio(0.5f) get different names.
	/// </summary>
	static Music Radio(params float[] lengths)
	{
		GameObject go = New("Radio" + lengths.Length);
		Music m = go.AddComponent<Music>();
		m.songs = new Music.Song[lengths.Length];
		for (int i = 0; i < lengths.Length; i++)
			m.songs[i] = new Music.Song { song = Scenes.Clip("S" + i, lengths[i]), volume = 1f };
		go.SetActive(true);
		return m;
	}

	[Fact]
	public void MusicSliderAndPauseSnapshot()
	{
		ToMap();
		PlayLevel(0);
		AudioSource music = Get<AudioSource>("Music");
		Assert.True(music.isPlaying);
		Assert.Contains(Get<Music>("Music").songs, s => s.song == music.clip);

		Call("InGameHUD", "OpenPausePanel");
		Assert.Equal("Paused", AudioManager.instance.mainMixer.currentSnapshot.name);
		MusicSlider slider = Get<MusicSlider>("MusicSlider");
		slider.slider.value = 0.5f;
		Wait(0.2f);
		Assert.Equal(0.5f, slider.slider.value);
		// The asserted decibels follow -80^(1-v): 0.5 gives -sqrt(80), about -8.94 dB; 1 gives -1
		// dB (checked below); 0.01 gives -80^0.99, about -76.6 dB.
		Assert.Equal(-Math.Sqrt(80), Db("MusicVolume"), 0.01);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));

		// Muting drives the mixer to -80 dB, stores 0 as the preference, and swaps the toggle
		// image to its off sprite.
		Call("MusicSlider", "ToggleMusic");
		Wait(0.1f);
		Assert.True(AudioManager.instance.IsMusicMuted());
		Assert.Equal(-80, Db("MusicVolume"), 0.01);
		Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Same(slider.toggleOff, slider.toggleImage.sprite);

		// Resuming from pause returns the mixer from the "Paused" snapshot to "Snapshot".
		Call("PauseMenu", "Play");
		Assert.Equal("Snapshot", AudioManager.instance.mainMixer.currentSnapshot.name);
		NoErrors();
	}

	[Fact]
	public void VolumeRulesAndStoredPrefs()
	{
		Wait(3);
		AudioManager a = AudioManager.instance;
		Assert.False(a.IsMusicMuted());
		Assert.Equal(-1, Db("MusicVolume"), 0.001);
		// The pause menu's sound slider and toggle.
		Get<Slider>("SoundSlider").value = 0.01f;
		Assert.False(a.IsSoundMuted());
		Assert.Equal(-Math.Pow(10, Math.Log10(80) * 0.99), Db("SoundVolume"), 0.01);
		Assert.Equal(0.01f, PlayerPrefs.GetFloat("SoundVolume"));

		Get<Button>("PauseMenu.SoundToggle").onClick.Invoke();
		Get<Button>("PauseMenu.SoundToggle").onClick.Invoke();
		Assert.True(a.IsSoundMuted());
		Assert.Equal(0f, a.GetSoundVolume());
		Assert.Equal(-80, Db("SoundVolume"), 0.01);
		// 0.005 already counts as muted and sets -80 dB, while 0.01 above did not.
		a.SetMusicVolume(0.005f);
		Assert.True(a.IsMusicMuted());
		Assert.Equal(-80, Db("MusicVolume"), 0.01);

		// A relaunch reads the stored volumes.
		GameObject go = New("Audio2");
		AudioManager b = go.AddComponent<AudioManager>();
		b.mainMixer = new UnityEngine.Audio.AudioMixer();
		go.SetActive(true);
		Assert.True(b.IsSoundMuted() && b.IsMusicMuted());
		Assert.Equal(0.005f, b.GetMusicVolume());
		Assert.Equal(-80, Db("MusicVolume"), 0.01);
	}

	[Fact]
	public void MusicMovesToAnotherSong()
	{
		Wait(3);
		AudioSource source = Get<AudioSource>("Music");
		AudioClip first = source.clip;
		// Stopping the source by hand lets Music notice within 0.1 s, start a different clip and
		// play again.
		source.Stop();
		Wait(0.1f);
		Assert.NotSame(first, source.clip);
		Assert.True(source.isPlaying);

		// Trace with 0.5 s songs: the two-song player has clip a at 0.1 s, has moved on by 0.6 s,
		// and is back on a by 1.1 s. The one-song player keeps its only clip and keeps playing.
		AudioSource two = Radio(0.5f, 0.5f).GetComponent<AudioSource>();
		AudioSource one = Radio(0.5f).GetComponent<AudioSource>();
		Wait(0.1f);
		AudioClip a = two.clip, solo = one.clip;
		Wait(0.5f);
		Assert.NotSame(a, two.clip);
		Assert.True(two.isPlaying);
		Wait(0.5f);
		Assert.Same(a, two.clip);
		Assert.Same(solo, one.clip);
		Assert.True(one.isPlaying);
		NoErrors();
	}

	[Fact]
	public void LevelEndHighlightPulses()
	{
		ToMap();
		PlayLevel(0);
		Drag(0, -300);
		Wait(1);
		Send("Coin1", "OnTriggerEnter", "Player");
		Send("FinishArea", "OnTriggerEnter", "Player");
		Wait(3);
		TweenMaterialColor tween = MenuManager.instance.levelEndMenu.nextButtonHighlight;
		// min starts at 1 and max at 0, so the first sampled red value replaces both.
		float min = 1, max = 0;
		// 240 frames are enough for the red channel to reach both ends of the tween, from.r and
		// to.r.
		for (int i = 0; i < 240; i++)
		{
			Host.Frame();
			min = Math.Min(min, tween.image.color.r);
			max = Math.Max(max, tween.image.color.r);
		}
		Assert.Equal(tween.from.r, min, 0.01);
		Assert.Equal(tween.to.r, max, 0.01);

		Call("LevelEndMenu", "MenuButton");
		// Leaving through the menu button puts the highlight back on its start colour.
		Assert.Equal(tween.from, tween.image.color);
		NoErrors();
	}

	/// <summary>Runs frames until the value changes; the frames that took.</summary>
	static int Until<T>(Func<T> value)
	{
		T start = value();
		int n = 0;
		// Stops after 120 frames, so a value that never changes returns 120 and fails the range
		// checks below.
		for (; n < 120 && Equals(value(), start); n++)
			Host.Frame();
		return n;
	}

	[Fact]
	public void TextureSheetAndSpritesStepAndStallWhenPaused()
	{
		ToMap();
		ApplicationManager.instance.LoadLevel(1);
		Wait(6);
		Material scroll = Get<MeshRenderer>("FinishArea.glow").material, sheet = Get<MeshRenderer>("TeleportA.portal").material;
		Image spinner = Get<Image>("LoadingScreen.spinner");
		Sprite[] sprites = spinner.GetComponent<ImageSpritesheetAnimator>().sprites;
		Assert.Equal(new Vector2(0.25f, 0.25f), sheet.mainTextureScale);
		// The portal steps through its 4x4 sheet a tile each 0.1 s, along a row, then the row below,
		// from the top row (offset 0.75) down to the bottom one (0).
		Until(() => sheet.mainTextureOffset);
		for (int i = 0; i < 16; i++)
		{
			Vector2 from = sheet.mainTextureOffset;
			// A 0.1 s tile lasts 6 to 7 frames.
			Assert.InRange(Until(() => sheet.mainTextureOffset), 6, 7);
			// Worked steps: (0.25, 0.75) goes to (0.5, 0.75); (0.75, 0.5) wraps to (0, 0.25);
			// (0.75, 0) wraps to (0, 0.75).
			Vector2 next = from.x < 0.7f ? new Vector2(from.x + 0.25f, from.y) : new Vector2(0f, from.y > 0.1f ? from.y - 0.25f : 0.75f);
			Assert.Equal(next, sheet.mainTextureOffset);
		}
		// The loading spinner shows its sprites in turn, 0.2 s each; the finish glow scrolls.
		Until(() => spinner.sprite);
		int at = Array.IndexOf(sprites, spinner.sprite);
		// A 0.2 s sprite lasts 12 to 13 frames. The modulo lets the last sprite go back to the
		// first.
		Assert.InRange(Until(() => spinner.sprite), 12, 13);
		Assert.Same(sprites[(at + 1) % sprites.Length], spinner.sprite);
		float x = scroll.mainTextureOffset.x;
		Wait(1);
		// The glow scrolls 0.5 on x per second of game time.
		Assert.Equal(x + 0.5f, scroll.mainTextureOffset.x, 0.01);

		// With timeScale 0, the sheet, the spinner and the scroll all hold their values.
		Time.timeScale = 0;
		Vector2 tile = sheet.mainTextureOffset;
		Sprite shown = spinner.sprite;
		x = scroll.mainTextureOffset.x;
		Wait(1);
		Assert.Equal(tile, sheet.mainTextureOffset);
		Assert.Same(shown, spinner.sprite);
		Assert.Equal(x, scroll.mainTextureOffset.x);
		NoErrors();
	}

	[Fact]
	public void PingPongEasesAndBillboardFacesCamera()
	{
		ToMap();
		// The sign faces opposite to the camera's forward vector, within 0.001.
		Assert.True(Vector3.Distance(-Camera.main.transform.forward, Find("BillboardSign").transform.forward) < 0.001f);
		// Enabled again, the daily diamond starts its half turn over: eased, and still while paused.
		GameObject diamond = Find("DailyDiamond");
		diamond.SetActive(false);
		diamond.SetActive(true);
		Wait(0.5f);
		// Re-enabling restarts the rotation, so after 0.5 s the diamond is at 90 degrees.
		Assert.Equal(90, diamond.transform.eulerAngles.y, 0.5);
		Time.timeScale = 0;
		Wait(0.5f);
		Assert.Equal(90, diamond.transform.eulerAngles.y, 0.5);
		// On unscaled time it swings on while paused: there, its wait, and back.
		diamond.GetComponent<PingPongRotation>().useUnscaledTime = true;
		diamond.SetActive(false);
		diamond.SetActive(true);
		Wait(3.2f);
		Assert.Equal(0, diamond.transform.eulerAngles.y, 0.5);
		Time.timeScale = 1;

		// The gate's coin indicator bobs half a unit up and back.
		PlayLevel(0);
		GameObject bob = LevelManager.instance.levelGate.coinIndicator;
		bob.SetActive(false);
		bob.SetActive(true);
		Wait(0.25f);
		// Eased position 3 + 0.25(1 - cos(pi t)): at t = 0.25 s this is about 3.073, at 1 s it is
		// 3.5, and by 3 s it is back at 3.
		Assert.Equal(3 + 0.25 * (1 - Math.Cos(Math.PI / 4)), bob.transform.localPosition.y, 0.01);
		Wait(0.75f);
		Assert.Equal(3.5, bob.transform.localPosition.y, 0.01);
		Wait(2f);
		Assert.Equal(3, bob.transform.localPosition.y, 0.01);
		bob.GetComponent<PingPongPosition>().useUnscaledTime = true;
		Time.timeScale = 0;
		bob.SetActive(false);
		bob.SetActive(true);
		Wait(3.2f);
		Assert.Equal(3, bob.transform.localPosition.y, 0.01);
		NoErrors();
	}

	[Fact]
	public void CityBackgroundFadesByDistance()
	{
		ToMap();
		CityBackground city = UnityEngine.Object.FindObjectOfType<CityBackground>();
		Transform follow = city.transformToFollow;
		Assert.Same(Camera.main.transform, follow);
		// The map camera is disabled so it cannot move the followed transform between these
		// frames.
		MainMenuManager.instance.mapCamera.enabled = false;
		Renderer near = city.backgrounds[0], far = city.backgrounds[1];

		// At z = 117.5 the near layer is half faded, and the fog and left light sit halfway
		// between colour 1 and colour 0.
		follow.position = new Vector3(0, 0, 117.5f);
		Host.Frame();
		Assert.Equal(0.5f, near.material.color.a, 0.001);
		Assert.Equal(1f, far.material.color.a);
		Assert.Equal(Color.Lerp(city.fogColors[1], city.fogColors[0], 0.5f), RenderSettings.fogColor);
		Assert.Equal(Color.Lerp(city.leftLightColors[1], city.leftLightColors[0], 0.5f), city.leftLight.color);

		// By z = 150 the near layer is gone and the colours are entries 1. By z = 250 the far
		// layer is gone too.
		follow.position = new Vector3(0, 0, 150);
		Host.Frame();
		Assert.Equal(0f, near.material.color.a);
		Assert.Equal(1f, far.material.color.a);
		Assert.Equal(city.fogColors[1], RenderSettings.fogColor);
		Assert.Equal(city.rightLightColors[1], city.rightLight.color);

		follow.position = new Vector3(0, 0, 250);
		Host.Frame();
		Assert.Equal(0f, far.material.color.a);
		NoErrors();
	}

	[Fact]
	public void InstantiatedCopiesKeepTheirOwnReferences()
	{
		ToMap();
		LevelButton b = Get<LevelButton>("LevelButton3");
		// Each spawned button's references point to its own halo, renderer and collider.
		Assert.Same(b.transform, b.selectedHalo.transform.parent);
		Assert.Same(b.GetComponent<MeshRenderer>(), b.meshRenderer);
		Assert.Same(b.GetComponent<BoxCollider>(), b.GetComponent<TapCollider>().tapCollider);

		PlayLevel(0);
		PlayerDecoration d = LevelManager.instance.player.decoration;
		PlayerDecoration prefab = PlayerData.instance.ballSkinData[PlayerData.GetSelectedBallSkinIndex()].prefab;
		// The ball decoration is a copy. Its references lead into the copy, and the prefab's
		// references still lead into the prefab.
		Assert.NotSame(prefab, d);
		Assert.Same(d.transform, d.meshObject.transform.parent);
		Assert.Same(d.transform, d.turnOffWhenStopped[0].transform.parent);
		Assert.Same(prefab.transform, prefab.meshObject.transform.parent);
	}
}
