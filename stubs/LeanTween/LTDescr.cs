// Stand-in for LeanTween's LTDescr: one running tween, with the settings the game chains on it.
using System;
using UnityEngine;

public class LTDescr
{
	/// <summary>When true the tween runs on unscaled time, so it moves while Time.timeScale is 0.</summary>
	public bool useEstimatedTime;

	internal Action onComplete;
	readonly GameObject target;
	readonly float time;
	readonly Action<float> apply;
	LeanTweenType ease;
	float passed;

	internal LTDescr(GameObject target, float time, Action<float> apply)
	{
		this.target = target;
		this.time = time;
		this.apply = apply;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setUseEstimatedTime(bool useEstimatedTime)
	{
		this.useEstimatedTime = useEstimatedTime;
		return this;
	}

	/// <summary>Advances one frame; returns true when the tween is over (finished or its object destroyed).</summary>
	internal bool Step()
	{
		if (target == null)
			return true;
		passed += useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime;
		bool done = passed >= time;
		if (apply != null)
			apply(done ? 1f : Ease(passed / time));
		if (done && onComplete != null)
			onComplete();
		return done;
	}

	float Ease(float t)
	{
		switch (ease)
		{
			case LeanTweenType.easeInOutSine:
				return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
			default:
				return t;
		}
	}
}
