/*
 * Plays a sprite-sheet animation on the renderer's material by scaling the texture down to one
 * tile and stepping its offset through the grid every frameTime seconds. OnEnable picks a forward
 * or a backward coroutine. Both walk across the columns first and then the rows, wrapping at the
 * ends of the grid, and keep their position in _currentX and _currentY.
 */
using UnityEngine;
using System.Collections;

public class AnimatedTextureSheet : MonoBehaviour {

	#region Public Variables
	public bool inverted;
	public int tileSizePixels;
	public int tilesX, tilesY;
	public float frameTime = 0.25f;

	#endregion

	#region Private Variables
	Renderer _meshRenderer;
	int _currentX, _currentY;
	#endregion

	#region Core Methods
	void OnEnable() {
		// Stops any walk left from an earlier enable, so two coroutines never step the same
		// offset.
		StopAllCoroutines();
		_meshRenderer = GetComponent<Renderer>();
		if (inverted) {
			StartCoroutine(AnimateInverted());
		} else {
			StartCoroutine(Animate());
		}
	}

	#endregion

	#region Shared Methods
	#endregion

	#region Async Methods

	IEnumerator Animate() {
		// tileSizePixels cancels out, leaving 1/tilesY; with 4 columns, sizeX is 0.25.
		var sizeY = (float)tileSizePixels / ((float)tileSizePixels * tilesY);
		var sizeX = (float)tileSizePixels / ((float)tileSizePixels * tilesX);

		_meshRenderer.material.mainTextureScale = new Vector2(sizeX, sizeY);

		Vector2 offset = _meshRenderer.material.mainTextureOffset;
		while (true) {
			// The index advances before the first offset is applied, so a fresh start shows column
			// 1, not column 0.
			_currentX++;
			if (_currentX >= tilesX) {
				_currentX = 0;
				_currentY++;
				if (_currentY >= tilesY) {
					_currentY = 0;
				}
			}

			// V counts down from the top, so row 0 uses offset sizeY*(tilesY-1), the top row.
			offset = new Vector2((sizeX) * _currentX, (sizeY) * (tilesY - 1) - (sizeY * _currentY));

			_meshRenderer.material.mainTextureOffset = offset;

			yield return new WaitForSeconds(frameTime);
		}
	}

	IEnumerator AnimateInverted() {
		// Starts on the last tile of the bottom row, whose offset works out to zero on V, so the
		// first decrement shows the column before it.
		_currentX = tilesX - 1;
		_currentY = tilesY - 1;
		var sizeY = (float)tileSizePixels / ((float)tileSizePixels * tilesY);
		var sizeX = (float)tileSizePixels / ((float)tileSizePixels * tilesX);

		_meshRenderer.material.mainTextureScale = new Vector2(sizeX, sizeY);

		Vector2 offset = _meshRenderer.material.mainTextureOffset;
		while (true) {
			_currentX--;
			if (_currentX < 0) {
				_currentX = tilesX - 1;
				_currentY--;
				if (_currentY < 0) {
					_currentY = tilesY - 1;
				}
			}

			offset = new Vector2((sizeX) * _currentX, (sizeY) * (tilesY - 1) - (sizeY * _currentY));

			_meshRenderer.material.mainTextureOffset = offset;

			yield return new WaitForSeconds(frameTime);
		}
	}

	#endregion

	#region Private Methods
	#endregion

	#region Editor Only
	#endregion
}
