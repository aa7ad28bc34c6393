/*
 * Handles picking a plane: while neither overlay is shown and Persistent.self has a UI camera,
 * each mouse click or new touch is ray-cast from the screen, and a hit on an object whose name
 * starts with "plane_" stores that name in Menu_LevelSelect.bikeString and PlayerPrefs, then shows
 * the confirm overlay.
 */
using UnityEngine;

// The plane selection screen. A click on a plane (an object named after its prefab) picks it.
public class Menu_PlaneSelect : MonoBehaviour {
	public static Menu_PlaneSelect Instance = null;

	public GameObject hintOverlay;
	public GameObject confirmOverlay;

	void Awake() {
		Instance = this;
	}

	void OnEnable() {
		Instance = this;
		// Each enable starts with the hint up, so no pick happens until CloseHintOverlay runs.
		hintOverlay.SetActive(true);
		confirmOverlay.SetActive(false);
	}

	void Update() {
		// The overlays cover the planes.
		if (hintOverlay.activeSelf || confirmOverlay.activeSelf || Persistent.self == null || !Persistent.self.UICamera) {
			return;
		}

		if (Input.GetMouseButtonDown(0)) {
			checkPick(Input.mousePosition);
		}
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				checkPick(touch.position);
			}
		}
	}

	void checkPick(Vector3 screenPoint) {
		Ray ray = Persistent.self.UICamera.ScreenPointToRay(screenPoint);
		RaycastHit hit;
		// Only the nearest collider on the ray counts, so a plane behind another collider cannot
		// be picked.
		if (Physics.Raycast(ray, out hit) && hit.collider != null && hit.collider.gameObject.name.StartsWith("plane_")) {
			Menu_LevelSelect.bikeString = hit.collider.gameObject.name;
			PlayerPrefs.SetString("SelectedPlane", Menu_LevelSelect.bikeString);
			PlayerPrefs.Save();
			confirmOverlay.SetActive(true);
		}
	}

	public void CloseHintOverlay() {
		hintOverlay.SetActive(false);
	}

	public void CloseConfirmOverlay() {
		confirmOverlay.SetActive(false);
	}

	public void GoLevelSelect() {
		gameObject.SetActive(false);
		Menu_LevelSelect.show(false);
	}
}
