using UnityEngine;

// Releases what a cleared level left behind.
public class Wrapper {
	public static void cleanup() {
		Resources.UnloadUnusedAssets();
	}
}
