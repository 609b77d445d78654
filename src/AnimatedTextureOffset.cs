/*
 * Scrolls the renderer's main texture every frame by animationScale times speed per second, so the
 * defaults shift the offset one full texture width rightward each second.
 */
using UnityEngine;

public class AnimatedTextureOffset : MonoBehaviour {

	#region Public Variables

	public Vector2 animationScale = Vector2.right;
	public float speed = 1;

	#endregion

	#region Private Variables
	Material _material;
	#endregion

	#region Core Methods
	void OnEnable() {
		_material = GetComponent<Renderer>().material;
	}

	void Update() {
		_material.mainTextureOffset += animationScale * speed * Time.deltaTime;
	}

	#endregion

	#region Shared Methods
	#endregion

	#region Async Methods
	#endregion

	#region Private Methods
	#endregion

	#region Editor Only
	#endregion
}
