using UnityEngine;

// On the level select: the stars earned out of all there are.
public class SetStarDisplay : MonoBehaviour {
	public GUIText text;

	void Update() {
		if (text == null || Menu_LevelSelect.self == null || Persistent.self == null || Localization.Instance == null) {
			return;
		}
		text.text = string.Format(Localization.Instance.TextStrings["starsText"], Menu_LevelSelect.self.PlayerTotalStars, Persistent.self.TotalLevels * 3);
	}
}
