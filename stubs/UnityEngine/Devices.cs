// Stand-in for the Unity engine (UnityEngine): Input, Screen, Application, Time and Debug, fed by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32, R = 114, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, F6 = 287 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		internal Vector2 pos;
		internal TouchPhase ph;
		public Vector2 position { get { return pos; } }
		public TouchPhase phase { get { return ph; } }
		/// <summary>
		/// Always 0 here; Unity gives each finger its own id, and this stub holds at most one
		/// touch.
		/// </summary>
		public int fingerId { get { return 0; } }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		static bool touching;
		static Touch touch;

		public static void PressKey(KeyCode k) { keysDown.Add(k); }
		public static void SetAxis(string name, float v) { axes[name] = v; }
		public static void SetButton(string name, bool down) { buttons[name] = down; }
		public static void SetMousePosition(Vector3 p) { mousePosition = p; }
		public static void SetMouseButton(int button, bool down)
		{
			if (mouseHeld[button] == down) return;
			mouseHeld[button] = down;
			if (down) mouseDown[button] = true; else mouseUp[button] = true;
		}
		public static void SetTouch(bool held, Vector2 position)
		{
			// Lifting the finger just drops the touch; Unity reports a final Ended phase first.
			if (!held) { touching = false; return; }
			if (!touching) { touching = true; touch.ph = TouchPhase.Began; }
			else if (touch.ph != TouchPhase.Began) touch.ph = (position - touch.pos).magnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
			touch.pos = position;
		}
		public static void SetAcceleration(Vector3 a) { acceleration = a; }

		internal static void EndFrame()
		{
			keysDown.Clear();
			for (int i = 0; i < 3; i++) mouseDown[i] = mouseUp[i] = false;
			if (touching) touch.ph = TouchPhase.Stationary;
		}

		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		/// <summary>
		/// Unity's GetAxis smooths keyboard input and GetAxisRaw does not; here both return the set
		/// value unchanged.
		/// </summary>
		public static float GetAxisRaw(string name) { return GetAxis(name); }
		public static bool GetButton(string name) { bool b; return buttons.TryGetValue(name, out b) && b; }
		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
		public static Touch[] touches { get { return touching ? new Touch[] { touch } : new Touch[0]; } }
		public static Vector3 acceleration { get; private set; }
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static void SetSize(int w, int h) { width = w; height = h; }
	}

	public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		public static RuntimePlatform platform { get; private set; } = RuntimePlatform.WindowsPlayer;
		public static void SetPlatform(RuntimePlatform p) { platform = p; }
		public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
		public static void Quit() { Console.WriteLine("[quit]"); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestScene(index); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 with no setter; Unity's default is the same but can be changed.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Debug
	{
		public static void LogError(object message) { Console.WriteLine("[error] " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
	}
}
