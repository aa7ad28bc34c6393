/*
 * In Awake, sets the static Instance, then reads the Resources text named strings_ plus
 * ISOLanguage and sorts its lines into TextStrings or ArrayStrings.
 */
using UnityEngine;
using System.Collections.Generic;

// Loads the English strings file from Resources. Lines are "key=value" or "key[]=a|b|c";
// blank lines and lines starting with # are skipped.
public class Localization : MonoBehaviour {
	public static Localization Instance = null;

	public Dictionary<string, string> TextStrings = new Dictionary<string, string>();
	public Dictionary<string, string[]> ArrayStrings = new Dictionary<string, string[]>();
	public int SelectedFontID = 0;
	public string ISOLanguage = "en";

	void Awake() {
		Instance = this;
		load("strings_" + ISOLanguage);
	}

	void load(string fileName) {
		TextAsset asset = Resources.Load(fileName) as TextAsset;
		if (asset == null) {
			Debug.LogError("Strings file not found: " + fileName);
			return;
		}

		string[] lines = asset.text.Split('\n');
		foreach (string raw in lines) {
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			int eq = line.IndexOf('=');
			// Lines with no '=' or with nothing before it are dropped; only the first '=' splits
			// the line, so a value may contain more of them.
			if (eq <= 0) {
				continue;
			}
			string key = line.Substring(0, eq).Trim();
			string value = line.Substring(eq + 1).Trim();
			if (key.EndsWith("[]")) {
				// A repeated key overwrites the earlier one; "c[]=a|b" stores {"a", "b"} under
				// "c".
				ArrayStrings[key.Substring(0, key.Length - 2)] = value.Split('|');
			}
			else {
				TextStrings[key] = value;
			}
		}
	}
}
