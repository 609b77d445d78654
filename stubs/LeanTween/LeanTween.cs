// Stand-in for the LeanTween tweening library: the static entry points the game calls. Each call
// adds a tween that a hidden driver object steps every frame, as LeanTween does.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static GameObject driver;

	/// <summary>Moves the object's world position to the given point.</summary>
	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = t.position;
		return Add(gameObject, time, v => t.position = Lerp(from, to, v));
	}

	/// <summary>Moves a UI element's anchoredPosition3D to the given point.</summary>
	public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
	{
		Vector3 from = rectTransform.anchoredPosition3D;
		return Add(rectTransform.gameObject, time, v => rectTransform.anchoredPosition3D = Lerp(from, to, v));
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = t.localPosition;
		return Add(gameObject, time, v => t.localPosition = Lerp(from, to, v));
	}

	/// <summary>Fades the alpha of the UI graphic on the RectTransform's object.</summary>
	public static LTDescr alpha(RectTransform rectTransform, float to, float time)
	{
		Graphic g = rectTransform.GetComponent<Graphic>();
		float from = g.color.a;
		return Add(rectTransform.gameObject, time, v =>
		{
			Color c = g.color;
			c.a = Lerp(from, to, v);
			g.color = c;
		});
	}

	/// <summary>Tweens the colour (alpha included) of the UI graphic on the RectTransform's object.</summary>
	public static LTDescr color(RectTransform rectTransform, Color to, float time)
	{
		Graphic g = rectTransform.GetComponent<Graphic>();
		Color from = g.color;
		return Add(rectTransform.gameObject, time, v => g.color = new Color(
			Lerp(from.r, to.r, v), Lerp(from.g, to.g, v), Lerp(from.b, to.b, v), Lerp(from.a, to.a, v)));
	}

	/// <summary>Calls the callback each frame with a value going from one number to another.</summary>
	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(gameObject, time, v => callOnUpdate(Lerp(from, to, v)));
	}

	/// <summary>Calls the action once the time has passed.</summary>
	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		LTDescr d = Add(null, delayTime, null);
		d.onComplete = callback;
		return d;
	}

	static LTDescr Add(GameObject target, float time, Action<float> apply)
	{
		if (driver == null)
		{
			driver = new GameObject("~LeanTween");
			driver.AddComponent<LeanTweenDriver>();
			UnityEngine.Object.DontDestroyOnLoad(driver);
		}
		// A delayed call belongs to the driver object, which lives as long as the game.
		LTDescr d = new LTDescr(target != null ? target : driver, time, apply);
		tweens.Add(d);
		return d;
	}

	/// <summary>Advances every tween by one frame; finished tweens and those whose object was destroyed are dropped.</summary>
	internal static void Update()
	{
		foreach (LTDescr d in tweens.ToArray())
			if (d.Step())
				tweens.Remove(d);
	}

	// The end value is set exactly at v == 1 rather than computed.
	static float Lerp(float a, float b, float v) { return v == 1f ? b : a + (b - a) * v; }
	static Vector3 Lerp(Vector3 a, Vector3 b, float v) { return v == 1f ? b : a + (b - a) * v; }
}

/// <summary>The hidden component whose Update steps all tweens.</summary>
public class LeanTweenDriver : MonoBehaviour
{
	void Update()
	{
		LeanTween.Update();
	}
}
