/*
 * Cycles an Image through its sprites forever, one every timePerSprite seconds, falling back to
 * this object's Image when none is assigned.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ImageSpritesheetAnimator : MonoBehaviour
{
	public Image image;
	public Sprite[] sprites;
	public float timePerSprite = .2f;

	public IEnumerator Start()
	{
		if(!image)
		{
			image = GetComponent<Image>();
		}

		int currentIndex = 0;
		while(true)
		{
			image.sprite = sprites[currentIndex];
            // Example with 3 sprites: the index goes 0, 1, 2, 0 and so on.
            currentIndex = (currentIndex + 1) % sprites.Length;
			yield return new WaitForSeconds(timePerSprite);
		}
	}
}
