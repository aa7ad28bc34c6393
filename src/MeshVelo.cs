using UnityEngine;

// The speed dial. Sits opposite the radar; its needle turns with the plane's speed.
public class MeshVelo : MonoBehaviour {
	public static MeshVelo self = null;

	public Camera MainCamera;
	public Transform needle;

	void Awake() {
		self = this;
	}

	public static void setPos() {
		if (self != null) {
			// Lower right when handed is 1 and lower left otherwise, mirroring the radar.
			self.transform.position = self.MainCamera.ScreenToWorldPoint(new Vector3(Screen.width * (Persistent.handed == 1 ? 0.73778f : 0.26222f), Screen.height * 0.1432f, 0.666f));
		}
	}

	void Update() {
		Motorcycle_Controller plane = Motorcycle_Controller.Instance;
		if (plane != null && plane.isControllable && !BodyTrigger.finish && !plane.crashed) {
			setPos();
			// Needle from 135 degrees at rest to -135 at full speed.
			float ratio = Mathf.Clamp01(Mathf.Abs(plane.forwardSpeed) / plane.maxSpeed);
			if (needle != null) {
				needle.localEulerAngles = new Vector3(0, 0, 135f - 270f * ratio);
			}
		}
	}
}
