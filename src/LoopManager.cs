using UnityEngine;

// In a level: the materials for lit and dark loops.
public class LoopManager : MonoBehaviour {
	public static LoopManager self = null;

	public Material mat_loop_enabled;
	public Material mat_loop_disabled;

	void Awake() {
		self = this;
	}
}
