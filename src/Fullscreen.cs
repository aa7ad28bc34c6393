using UnityEngine;

public class Fullscreen : MonoBehaviour {
	// Use this for initialization
    void Start() {
        if (GetComponent<GUITexture>() != null) {
            // Sized once at Start; later changes to screen size are not followed.
            GetComponent<GUITexture>().pixelInset = new Rect(0, 0, Screen.width, Screen.height);
        }
    }

	// Update is called once per frame
	void Update () {

	}
}
