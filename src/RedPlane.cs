using UnityEngine;

// The player's mark in the radar's centre.
public class RedPlane : MonoBehaviour {
	public static RedPlane self = null;

	void Awake() {
		self = this;
	}

	public void setPos() {
		if (MeshRadar.self != null) {
			// Just in front of the radar, toward the camera.
			transform.position = MeshRadar.self.transform.position - MeshRadar.self.transform.forward * 0.1f;
		}
	}

	void LateUpdate() {
		setPos();
	}
}
