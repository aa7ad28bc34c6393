using UnityEngine;

// On the briefing screen: the level's title and time limit.
public class BriefReader : MonoBehaviour {
	public static BriefReader self = null;

	public GUIText title;
	public GUIText time;

	public static void setValuesForLevel(int level) {
		if (self == null) {
			return;
		}
		Localization loc = Localization.Instance;
		if (level == 0) {
			self.title.text = loc.TextStrings["btnFreePlay"];
		}
		else {
			self.title.text = string.Format(loc.TextStrings["briefTitle"], level);
		}

		// Level IDs are 1-based in timeArray; free play has no limit.
		if (level > 0 && level <= Motorcycle_Controller.timeArray.Length) {
			self.time.text = string.Format(loc.TextStrings["briefTime"], Mathf.RoundToInt(Motorcycle_Controller.timeArray[level - 1]));
		}
		else {
			self.time.text = loc.TextStrings["briefNoTime"];
		}
	}
}
