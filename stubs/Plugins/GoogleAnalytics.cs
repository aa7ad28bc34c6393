// Stand-in for the analytics plug-in: nothing is sent; each call prints what would be logged.
using System;

public class GoogleAnalytics {
	public static GoogleAnalytics Instance = new GoogleAnalytics();

	public void LogEvent(string category, string action, string label = null, long value = 0) {
		Console.WriteLine("[analytics] " + category + ": " + action + (label != null ? " (" + label + ")" : ""));
	}

	public void LogScreen(string name) {
		Console.WriteLine("[analytics] screen " + name);
	}
}
