using System;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AudioAndEffectsTests : GameTest
{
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

	static MeshRenderer Mesh(GameObject go)
	{
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = Scenes.Mat(go.name);
		return r;
	}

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
		Assert.Equal(-Math.Sqrt(80), Db("MusicVolume"), 0.01);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));

		Call("MusicSlider", "ToggleMusic");
		Wait(0.1f);
		Assert.True(AudioManager.instance.IsMusicMuted());
		Assert.Equal(-80, Db("MusicVolume"), 0.01);
		Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Same(slider.toggleOff, slider.toggleImage.sprite);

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
		a.SetSoundVolume(0.01f);
		Assert.False(a.IsSoundMuted());
		Assert.Equal(-Math.Pow(10, Math.Log10(80) * 0.99), Db("SoundVolume"), 0.01);
		Assert.Equal(0.01f, PlayerPrefs.GetFloat("SoundVolume"));

		a.ToggleSound();
		a.ToggleSound();
		Assert.True(a.IsSoundMuted());
		Assert.Equal(0f, a.GetSoundVolume());
		Assert.Equal(-80, Db("SoundVolume"), 0.01);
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
		source.Stop();
		Wait(0.1f);
		Assert.NotSame(first, source.clip);
		Assert.True(source.isPlaying);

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
		float min = 1, max = 0;
		for (int i = 0; i < 240; i++)
		{
			Host.Frame();
			min = Math.Min(min, tween.image.color.r);
			max = Math.Max(max, tween.image.color.r);
		}
		Assert.Equal(tween.from.r, min, 0.01);
		Assert.Equal(tween.to.r, max, 0.01);

		Call("LevelEndMenu", "MenuButton");
		Assert.Equal(tween.from, tween.image.color);
		NoErrors();
	}

	[Fact]
	public void TextureSheetAndSpritesStepAndStallWhenPaused()
	{
		Wait(3);
		GameObject a = New("Scroll");
		MeshRenderer scroll = Mesh(a);
		a.AddComponent<AnimatedTextureOffset>().speed = 2;
		GameObject b = New("Sheet");
		MeshRenderer sheet = Mesh(b);
		AnimatedTextureSheet s = b.AddComponent<AnimatedTextureSheet>();
		s.tileSizePixels = 64;
		s.tilesX = s.tilesY = 2;
		GameObject c = New("Sprites");
		c.AddComponent<Image>();
		ImageSpritesheetAnimator anim = c.AddComponent<ImageSpritesheetAnimator>();
		anim.sprites = new[] { Scenes.Blank("0"), Scenes.Blank("1"), Scenes.Blank("2") };
		anim.timePerSprite = 0.25f;
		a.SetActive(true);
		b.SetActive(true);
		c.SetActive(true);

		Assert.Equal(new Vector2(0.5f, 0.5f), sheet.material.mainTextureScale);
		Assert.Equal(new Vector2(0.5f, 1f), sheet.material.mainTextureOffset);
		Wait(0.3f);
		Assert.Equal(new Vector2(0f, 0.5f), sheet.material.mainTextureOffset);
		Assert.Same(anim.sprites[1], c.GetComponent<Image>().sprite);
		Wait(0.25f);
		Assert.Equal(new Vector2(0.5f, 0.5f), sheet.material.mainTextureOffset);
		Assert.Same(anim.sprites[2], anim.image.sprite);
		Wait(0.25f);
		Assert.Equal(new Vector2(0f, 1f), sheet.material.mainTextureOffset);
		Assert.Same(anim.sprites[0], anim.image.sprite);
		Assert.Equal(1.6f, scroll.material.mainTextureOffset.x, 0.01);

		Time.timeScale = 0;
		Wait(1);
		Assert.Equal(new Vector2(0f, 1f), sheet.material.mainTextureOffset);
		Assert.Same(anim.sprites[0], anim.image.sprite);
		Assert.Equal(1.6f, scroll.material.mainTextureOffset.x, 0.01);
		NoErrors();
	}

	[Fact]
	public void PingPongEasesAndBillboardFacesCamera()
	{
		Wait(3);
		GameObject p = New("Bob");
		PingPongPosition pos = p.AddComponent<PingPongPosition>();
		pos.toPosition = new Vector3(10, 0, 0);
		GameObject r = New("Swing");
		PingPongRotation rot = r.AddComponent<PingPongRotation>();
		rot.toRotation = new Vector3(0, 90, 0);
		rot.useUnscaledTime = true;
		GameObject sign = Scenes.Child(new GameObject("Post"), "Sign");
		sign.AddComponent<Billboard>();
		p.SetActive(true);
		r.SetActive(true);

		Time.timeScale = 0;
		Wait(0.5f);
		Assert.Equal(0f, p.transform.position.x);
		Assert.Equal(45, r.transform.eulerAngles.y, 0.1);
		Assert.True(Vector3.Distance(-Camera.main.transform.forward, sign.transform.forward) < 0.001f);

		Time.timeScale = 1;
		Wait(0.25f);
		Assert.Equal(5 * (1 - Math.Cos(Math.PI / 4)), p.transform.position.x, 0.01);
		Wait(0.75f);
		Assert.Equal(10, p.transform.position.x, 0.01);
		Wait(2.5f);
		Assert.Equal(0, p.transform.position.x, 0.01);
		NoErrors();
	}

	[Fact]
	public void CityBackgroundFadesByDistance()
	{
		Wait(3);
		GameObject go = New("City");
		CityBackground city = go.AddComponent<CityBackground>();
		Transform follow = new GameObject("Follow").transform;
		city.transformToFollow = follow;
		Renderer near = Mesh(new GameObject("Near")), far = Mesh(new GameObject("Far"));
		city.backgrounds = new Renderer[] { near, far };
		city.mapGrid = Mesh(new GameObject("Grid"));
		city.leftLight = new GameObject("L").AddComponent<Light>();
		city.rightLight = new GameObject("R").AddComponent<Light>();
		city.transitionDistances = new[] { 100f, 200f };
		city.gridColors = city.fogColors = city.leftLightColors = city.rightLightColors = new[] { Color.red, Color.blue };
		go.SetActive(true);

		follow.position = new Vector3(0, 0, 97.5f);
		Host.Frame();
		Assert.Equal(0.5f, near.material.color.a, 0.001);
		Assert.Equal(1f, far.material.color.a);
		Assert.Equal(Color.Lerp(Color.blue, Color.red, 0.5f), RenderSettings.fogColor);
		Assert.Equal(Color.Lerp(Color.blue, Color.red, 0.5f), city.leftLight.color);

		follow.position = new Vector3(0, 0, 150);
		Host.Frame();
		Assert.Equal(0f, near.material.color.a);
		Assert.Equal(1f, far.material.color.a);
		Assert.Equal(Color.blue, RenderSettings.fogColor);
		Assert.Equal(Color.blue, city.rightLight.color);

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
		Assert.Same(b.transform, b.selectedHalo.transform.parent);
		Assert.Same(b.GetComponent<MeshRenderer>(), b.meshRenderer);
		Assert.Same(b.GetComponent<BoxCollider>(), b.GetComponent<TapCollider>().tapCollider);

		PlayLevel(0);
		PlayerDecoration d = LevelManager.instance.player.decoration;
		PlayerDecoration prefab = PlayerData.instance.ballSkinData[PlayerData.GetSelectedBallSkinIndex()].prefab;
		Assert.NotSame(prefab, d);
		Assert.Same(d.transform, d.meshObject.transform.parent);
		Assert.Same(d.transform, d.turnOffWhenStopped[0].transform.parent);
		Assert.Same(prefab.transform, prefab.meshObject.transform.parent);
	}
}
