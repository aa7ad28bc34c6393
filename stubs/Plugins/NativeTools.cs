// Stand-in for the native Android toast plug-in: the toast's text is printed.
using System;

public class NativeTools {
	public static void doToast(string text) {
		Console.WriteLine("[toast] " + text);
	}
}
