using UnityEngine;

// Throttle lever. A touch held on the lever or its background sets otherStaticPosition.y from the
// touch's height in the background (-1 bottom, 1 top); the lever stays where it is let go.
public class Lever : MonoBehaviour {
	public static Vector2 otherStaticPosition = new Vector2(0, -1);

	public GUITexture background;

	private GUITexture gui;
	private int fingerId = -1;

	void Awake() {
		gui = GetComponent<GUITexture>();
	}

	// Back to the bottom: idle.
	public static void restartJoysticks() {
		otherStaticPosition = new Vector2(0, -1);
	}

	void Update() {
		GUITexture back = background != null ? background : gui;
		Rect r = Joystick.screenRect(back);
		bool held = false;

		foreach (Touch t in Input.touches) {
			if (fingerId == -1 && t.phase == TouchPhase.Began && (gui.HitTest(t.position) || back.HitTest(t.position))) {
				fingerId = t.fingerId;
			}
			if (t.fingerId == fingerId && t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) {
				held = true;
				float y = (t.position.y - r.y) / r.height * 2f - 1f;
				otherStaticPosition = new Vector2(0, Mathf.Clamp(y, -1f, 1f));
			}
		}
		if (!held) {
			fingerId = -1;
		}

		// The lever's texture sits at its height in the background.
		Rect inset = gui.pixelInset;
		float centreY = r.y + (otherStaticPosition.y + 1f) * 0.5f * r.height;
		inset.y = centreY - transform.position.y * Screen.height - inset.height * 0.5f;
		gui.pixelInset = inset;
	}

	void OnDisable() {
		fingerId = -1;
	}
}
