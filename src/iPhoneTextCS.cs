using UnityEngine;

// The HUD's top line.
public class iPhoneTextCS : MonoBehaviour {
	public static iPhoneTextCS self = null;

	void Awake() {
		self = this;
	}

	public static void setText(string inText) {
		if (self != null) {
			self.GetComponent<GUIText>().text = inText;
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
