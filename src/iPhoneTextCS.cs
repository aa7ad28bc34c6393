using UnityEngine;

// The HUD's top line.
public class iPhoneTextCS : MonoBehaviour {
	public static iPhoneTextCS self = null;

	void Awake() {
		self = this;
	}

	static GUIText line() {
		if (self == null && Menu_LevelSelect.self != null) {
			self = Menu_LevelSelect.self.phoneText;
		}
		return self != null ? self.GetComponent<GUIText>() : null;
	}

	public static void setText(string inText) {
		GUIText g = line();
		if (g != null) {
			g.text = inText;
		}
	}

	public static void clearMe() {
		setText(string.Empty);
	}

	// Centred at the top of the screen.
	public void repositionText() {
		transform.position = new Vector3(0.5f, 0.97f, transform.position.z);
	}
}
