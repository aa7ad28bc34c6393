using UnityEngine;

// On-screen joystick. While a touch that began on it is held, staticPosition is the touch's
// offset from the centre over half the joystick's size, clamped to length 1.
public class Joystick : MonoBehaviour {
	public static Vector2 staticPosition = Vector2.zero;

	private GUITexture gui;
	private int fingerId = -1;

	void Awake() {
		gui = GetComponent<GUITexture>();
	}

	public static void restartJoysticks() {
		staticPosition = Vector2.zero;
	}

	void Update() {
		bool held = false;
		foreach (Touch t in Input.touches) {
			if (fingerId == -1 && t.phase == TouchPhase.Began && gui.HitTest(t.position)) {
				fingerId = t.fingerId;
			}
			if (t.fingerId == fingerId && t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) {
				held = true;
				Rect r = screenRect(gui);
				Vector2 offset = new Vector2((t.position.x - (r.x + r.width * 0.5f)) / (r.width * 0.5f), (t.position.y - (r.y + r.height * 0.5f)) / (r.height * 0.5f));
				if (offset.magnitude > 1) {
					offset = offset.normalized;
				}
				staticPosition = offset;
			}
		}
		if (!held && fingerId != -1) {
			fingerId = -1;
			staticPosition = Vector2.zero;
		}
	}

	void OnDisable() {
		if (fingerId != -1) {
			fingerId = -1;
			staticPosition = Vector2.zero;
		}
	}

	// The texture's rectangle on screen, in pixels.
	public static Rect screenRect(GUITexture tex) {
		Vector3 p = tex.transform.position;
		Rect inset = tex.pixelInset;
		return new Rect(p.x * Screen.width + inset.x, p.y * Screen.height + inset.y, inset.width, inset.height);
	}
}
