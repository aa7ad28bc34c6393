using UnityEngine;

// Store links. Placeholders: set them to the real pages before a release.
public class StaticBits {
	public static string moreGamesURL = "https://example.com/more-games";
	public static string rateURL = "https://example.com/rate";

	public static void RateMe() {
		Application.OpenURL(rateURL);
	}
}
