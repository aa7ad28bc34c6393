using UnityEngine;

// In a level: where the plane starts.
public class StartPoint : MonoBehaviour {
	public static StartPoint self = null;

	void Awake() {
		self = this;
	}
}
