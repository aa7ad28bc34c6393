using UnityEngine;

// On the plane's body (a trigger box). Passes loop contacts on, keeps the landing-area and
// no-fly flags, and crashes the plane when the body touches anything else.
public class BodyTrigger : MonoBehaviour {
	public static bool finish = false;
	public static bool inLandingArea = false;
	public static BodyTrigger currentTrigger = null;

	private bool hasCrashed = false;

	void Start() {
		currentTrigger = this;
		finish = false;
	}

	void OnTriggerEnter(Collider other) {
		touch(other);
	}

	void OnTriggerStay(Collider other) {
		touch(other);
	}

	void OnTriggerExit(Collider other) {
		if (other.tag == "LandingArea") {
			inLandingArea = false;
		}
		if (other.tag == "NoFlyZone" && Motorcycle_Controller.Instance != null) {
			Motorcycle_Controller.Instance.isPlayerInNoFlyZone = false;
			BatteryIndicator.setText(string.Empty);
		}
	}

	void touch(Collider other) {
		// Once the level is won, contacts count no more.
		if (finish) {
			return;
		}
		// The plane's own parts are not obstacles.
		if (other.attachedRigidbody != null && other.attachedRigidbody == GetComponent<Rigidbody>()) {
			return;
		}

		bool known = false;

		LoopScript loop = other.GetComponent<LoopScript>();
		if (loop == null && other.transform.parent != null) {
			loop = other.transform.parent.GetComponent<LoopScript>();
		}
		if (loop != null && other.isTrigger) {
			loop.planeContact();
			known = true;
		}

		if (other.tag == "LandingArea") {
			inLandingArea = true;
			known = true;
		}

		if (other.tag == "NoFlyZone") {
			if (Motorcycle_Controller.Instance != null) {
				Motorcycle_Controller.Instance.isPlayerInNoFlyZone = true;
			}
			known = true;
		}

		// Ground, water and obstacles crash the plane; other triggers do not.
		if (!known && (!other.isTrigger || other.tag == "Water" || other.tag == "FloorTrigger")) {
			doCrash(other.gameObject);
		}
	}

	// Crashes once, keeping Persistent.crash_reason as it was set.
	public void doCrash(GameObject hit = null) {
		Motorcycle_Controller plane = Motorcycle_Controller.Instance;
		if (hasCrashed || finish || plane == null || plane.crashed || !plane.isControllable) {
			return;
		}
		hasCrashed = true;
		plane.OnCrash(hit);
		Menu_LevelSelect.LevelCrash();
	}
}
