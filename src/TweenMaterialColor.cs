/*
 * Ping-pongs a color between from and to on a Renderer's material or on a UI Image, chosen by
 * mode. OnEnable calls Reset, which picks the component, applies from and starts PingPong.
 * OnDisable restores from and stops all coroutines. PingPong alternates DoFromTo legs with
 * waitTime pauses.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TweenMaterialColor : MonoBehaviour 
{
	public enum Mode
	{
		RENDERER,
		IMAGE
	}

	public Mode mode;
	public float time = 1f;
	public float waitTime = 0f;
	public bool useUnscaledTime = false;
	public Color from = Color.gray;
	public Color to = Color.white;

	public Renderer renderer;
	public Image image;

	public void Reset()
	{
		if(mode == Mode.RENDERER)
		{
			image = null;
			renderer = GetComponent<Renderer>();
			renderer.material.color = from;
		}
		else
		{
			renderer = null;
			image = GetComponent<Image>();
			image.color = from;
		}
		
		StartCoroutine(PingPong());
	}
	
	void OnEnable () 
	{
		Reset();
	}

	void OnDisable()
	{
		// In IMAGE mode, Reset has set renderer to null, so this test selects the image branch.
		if(renderer)
		{
			renderer.material.color = from;
		}
		else
		{
			image.color = from;
			image.SetMaterialDirty();
		}
		
		StopAllCoroutines();
	}

	IEnumerator PingPong()
	{
		while(true)
		{
			yield return StartCoroutine(DoFromTo(from, to));
			yield return new WaitForSeconds(waitTime);

			yield return StartCoroutine(DoFromTo(to, from));
			yield return new WaitForSeconds(waitTime);
		}
	}

	IEnumerator DoFromTo(Vector4 from, Vector4 to)
	{
		float cumTime = 0;
		// to becomes the change from the start color before easing; for gray (0.5, 0.5, 0.5, 1) to
		// white, the change is (0.5, 0.5, 0.5, 0).
		to -= from;

		while(cumTime <= time)
		{
			float t = cumTime / time;
			Vector4 color = MathUtils.EaseInOutSine(from, to, t);
			if(renderer)
			{
				renderer.material.color = color;
			}
			else
			{
				image.color = color;
			}
			
			yield return new WaitForEndOfFrame();
			// useUnscaledTime lets the tween keep running while Time.timeScale is 0.
			if(useUnscaledTime)
			{
                cumTime += Time.unscaledDeltaTime;
			}
			else
			{
                cumTime += Time.deltaTime;
			}
		}
	}
}
