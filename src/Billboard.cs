using UnityEngine;

public class Billboard : MonoBehaviour {

	void Update() {
		// Skipped while no camera is tagged MainCamera, for example during scene loads.
		if (!Camera.main) {
			return;
		}

		var cameraTransform = Camera.main.transform;

		//We make two vectors, one that will be pointing in the direction we want to look
		//and another one that's pointing up. The lookat function then makes our object 
		//look in that direction without us having to calculate any angles.

		//Vector pointing to where we want to look
		var newDirection = transform.position + ((cameraTransform.rotation) * -transform.parent.forward);
		//Vector pointing up
		var up = transform.parent.up;

		transform.LookAt(newDirection, up);
	}
}
