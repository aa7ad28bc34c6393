using UnityEngine;

// In a level: the landing pad the tutorial measures distance to.
public class LevelGoal : MonoBehaviour {
	public static LevelGoal Instance = null;

	void Awake() {
		Instance = this;
	}
}
