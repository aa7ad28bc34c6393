using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

public class FlightTests : IDisposable {
	readonly List<string> files = new List<string>();

	public void Dispose() {
		foreach (string f in files) File.Delete(f);
	}

	// A PlayerPrefs file holding these int keys ("key=value"), as earlier play leaves it.
	string Prefs(params string[] keys) {
		string f = Path.GetTempFileName();
		File.WriteAllLines(f, keys.Select(k => "i\t" + k.Replace('=', '\t')));
		files.Add(f);
		return f;
	}

	// Main menu, level select (paging to levels past 10), briefing, level.
	static void Load(Session s, int level) {
		s.Do("frames 10", "click Play", level > 10 ? "click toggleViewTo2" : "", "frames 60", "click " + level, "click BriefGo");
	}

	// An open level flown with the scheme chosen earlier (buttons, or tilt).
	Session Fly(int level, string platform = null, bool tilt = false) {
		Session s = new Session(platform, Prefs("controls_2=" + (tilt ? 2 : 1), "badges_" + level + "=1"));
		Load(s, level);
		return s;
	}

	static bool Flag(Session s, string name) { return (bool)s.Get("ControlHandler", name); }
	static float Amount(Session s, string name) { return (float)s.Get("ControlHandler", name); }

	// Up, down, left, right flags and the vertical and horizontal amounts, e.g. "U-L- 1.00 0.50".
	static string Stick(Session s) {
		return string.Concat(new[] { "upDown", "downDown", "leftDown", "rightDown" }.Select(n => Flag(s, n) ? n.Substring(0, 1).ToUpper() : "-"))
			+ string.Format(CultureInfo.InvariantCulture, " {0:0.00} {1:0.00}", Amount(s, "vertAmount"), Amount(s, "horzAmount"));
	}

	// What shows now and 18 frames later: a flashing arrow is lit in at least one of them.
	static string Shown(Session s) { return s.Show() + s.Do("frames 18", "show"); }

	static string TopLine(string shown) {
		return shown.Split('\n').First(l => l.StartsWith("text phoneText")).Substring(16);
	}

	static dynamic Plane(Session s) { return s.Get("Motorcycle_Controller", "Instance"); }

	// J5: the first load builds level and plane, the camera follows, numPlays rises and the game
	// waits on the control scheme; the choice is saved and the HUD and controls show; a later
	// load skips the choice and puts the controls on the saved hand.
	[Fact]
	public void FirstLevelLoadAsksForControlsOnceThenShowsTheHud() {
		string prefs = Prefs();
		using (Session s = new Session(prefs: prefs)) {
			Load(s, 1);
			string shown = s.Do("frames 30", "show");
			Assert.Contains("texture ControlButtons", shown);
			Assert.Contains("texture ControlTilt", shown);
			Assert.Contains("renderer loop_0_inner: loop_lit", shown);
			Assert.Contains("body plane_707_0_body: position (0.00, 0.74, 3.00) velocity (0.00, 0.00, 0.00)", shown);
			Assert.DoesNotContain("RadarQuad", shown);
			Assert.True((bool)s.Get("Persistent", "paused"));
			Assert.Contains("numPlays\t1", File.ReadAllText(prefs));

			shown = s.Do("click ControlTilt", "frames 60", "show");
			Assert.Contains("controls_2\t2", File.ReadAllText(prefs));
			foreach (string hud in new[] { "renderer RadarQuad", "renderer VeloQuad", "renderer RedPlane", "text phoneText: \"Loops: 0/3", "texture btnPauseRH", "texture throttleBackgroundRH", "texture btnBrakeRH", "texture gearSwitch" })
				Assert.Contains(hud, shown);
			Assert.DoesNotContain("texture joystickRH", shown); // tilt steers
			Assert.DoesNotContain("ControlTilt", shown);
			dynamic cam = ((dynamic)s.Get("CameraFollow", "Instance")).transform.position, to = Plane(s).camTargPosForward.position;
			Assert.True(Math.Abs(cam.y - to.y) + Math.Abs(cam.z - to.z) < 0.3, "camera behind the plane");
		}
		File.AppendAllText(prefs, "i\thanded\t2\n");
		using (Session s = new Session(prefs: prefs)) {
			Load(s, 1);
			string shown = s.Do("frames 30", "show");
			Assert.DoesNotContain("ControlTilt", shown);
			Assert.Contains("texture btnPauseLH", shown);
			Assert.Contains("texture throttleBackgroundLH", shown);
			Assert.DoesNotContain("RH", shown);
			Assert.Contains("renderer RadarQuad", shown);
			Assert.Contains("numPlays\t2", File.ReadAllText(prefs));
		}
	}

	// J6: keys, axes, Jump and Fire2 (desktop only), the brake button, the joystick, the throttle
	// lever and tilt set ControlHandler's flags and amounts; the gear switch flips its indicator.
	[Fact]
	public void ControlsSetTheFlagsAndTheGearSwitchFlipsDirection() {
		using (Session s = Fly(1, "Android")) {
			s.Do("axis Vertical -1", "frames 1");
			Assert.Equal("-D-- 1.00 0.00", Stick(s));
			s.Do("axis Vertical 0", "axis Horizontal 1", "frames 1");
			Assert.Equal("---R 0.00 1.00", Stick(s));
			s.Do("axis Horizontal 0", "key LeftArrow");
			Assert.Equal("--L- 0.00 1.00", Stick(s));
			s.Do("button Jump 1", "frames 1");
			Assert.True(Flag(s, "throttleDown") && Amount(s, "throttleAmount") == 1);
			s.Do("button Jump 0", "button Fire2 1", "frames 1");
			Assert.False(Flag(s, "brakeDown")); // no Fire2 brake on a phone
			s.Do("button Fire2 0", "touch btnBrakeRH .5 .5", "frames 1");
			Assert.True(Flag(s, "brakeDown") && Amount(s, "throttleAmount") == 1);
			s.Do("untouch", "touch joystickRH .5 .9", "frames 2");
			Assert.Equal("U--- 0.80 0.00", Stick(s));
			s.Do("untouch", "touch throttleBackgroundRH .5 1", "frames 1", "untouch", "frames 1");
			Assert.True(Flag(s, "throttleDown") && !Flag(s, "reverseDown"));
			Assert.True(Amount(s, "throttleAmount") > 0.99f);
			string shown = s.Do("click gearSwitch", "show");
			Assert.Contains("texture indicatorReverse", shown);
			Assert.DoesNotContain("indicatorForward", shown);
			Assert.True(Flag(s, "reverseDown") && !Flag(s, "throttleDown"));
			Assert.Contains("texture indicatorForward", s.Do("click gearSwitch", "show"));
			Assert.True(Flag(s, "throttleDown") && !Flag(s, "reverseDown"));
		}
		using (Session s = Fly(1, tilt: true)) {
			s.Do("button Fire2 1", "frames 1");
			Assert.True(Flag(s, "brakeDown"));
			s.Do("button Fire2 0", "tilt 0 -0.35 -0.9367", "frames 1");
			Assert.Equal("U--- 1.00 0.00", Stick(s));
		}
	}

	// J7: throttle up, take off, turn and fly on: engine, speed, trails, propeller, gear-up,
	// hidden brake, the top line; the no-fly countdown and its crash; low over water, the warning.
	[Fact]
	public void FlightTakesOffClimbsTurnsAndWarns() {
		using (Session s = Fly(2)) {
			dynamic plane = Plane(s);
			float prop = plane.propellors[0].transform.localEulerAngles.z;
			Assert.DoesNotContain("trail_L", s.Show());
			s.Do("button Jump 1", "frames 120");
			Assert.True(plane.enginePercent > 0.1f);
			Assert.NotEqual(prop, (float)plane.propellors[0].transform.localEulerAngles.z);
			string shown = s.Do("frames 360", "show");
			Assert.True(plane.forwardSpeed >= 1f);
			Assert.Contains("renderer trail_L: trail", shown);
			Assert.Contains("texture btnBrakeRH", shown);
			s.Do("axis Vertical -1", "frames 40", "axis Vertical 0", "frames 60");
			Assert.False((bool)plane.onGround);
			Assert.DoesNotContain("btnBrakeRH", s.Show());
			float y = plane.body.position.y;
			s.Do("axis Horizontal 1", "frames 30", "axis Horizontal 0", "frames 60");
			Assert.True(plane.body.position.y > y + 0.1f && plane.body.position.x > 0.1f, "climbs and turns right");
			Assert.Contains("[sound] gear_up", s.Do("frames 600"));
			Assert.Matches("^\"Loops: 4/4 - Time: \\d+s - Altitude: [1-9]\\d\"$", TopLine(s.Show()));
			Match left = Regex.Match(s.Show(), "text noFlyText: \"Turn back \\((\\d\\.\\d\\d)\\)\"");
			Assert.True(left.Success, "the no-fly countdown");
			Assert.DoesNotContain("restartText1", s.Do("frames " + (int)(double.Parse(left.Groups[1].Value, CultureInfo.InvariantCulture) * 60 - 20), "show"));
			Assert.Contains("text restartText1: \"You left the flying area!\"", s.Do("frames 40", "show"));
		}
		using (Session s = Fly(2)) {
			s.Do("button Jump 1", "frames 480", "axis Vertical -1", "frames 40", "axis Vertical 0", "frames 600", "axis Vertical 1");
			string seen = s.Do("frames 130", "show");
			Assert.Contains("[sound] stall", seen);
			Assert.Contains("text toast: \"Too low!\"", seen);
		}
	}

	// Where the radar puts a target's dot.
	static dynamic Dot(Session s, string target) {
		dynamic targets = s.Get("MeshRadar", "targetList"), texes = s.Get("MeshRadar", "texes");
		for (int i = 0; i < targets.Count; i++)
			if (targets[i].name == target) return texes[i].transform.localPosition;
		return null;
	}

	// J8: flying through the lit loop darkens it with a pop, lights the next (green on the radar)
	// and counts it; the radar plots loops and fire relative to the plane.
	[Fact]
	public void LoopsLightInTurnAndTheRadarPlotsThem() {
		using (Session s = Fly(1)) {
			string shown = s.Do("frames 5", "show");
			Assert.Equal(1, shown.Split('\n').Count(l => l == "renderer radarsphere: radar_green"));
			Assert.Equal(5, shown.Split('\n').Count(l => l.StartsWith("renderer radarsphere")));
			dynamic fire = Dot(s, "fire"), loop0 = Dot(s, "loop_0"), loop1 = Dot(s, "loop_1");
			Assert.True(fire.x < -0.005f && fire.y > 0.02f, "fire ahead on the left");
			Assert.True(Math.Abs(loop0.x) < 1e-4 && loop0.y > 0 && loop1.y > loop0.y, "loops ahead, the nearer lower");
			float before = loop1.y;
			string flown = s.Do("button Jump 1", "frames 400", "button Jump 0", "frames 5");
			Assert.Contains("[sound] pop", flown);
			shown = s.Show();
			Assert.Contains("renderer loop_0_inner: loop_dark", shown);
			Assert.DoesNotContain("loop_0_outer", shown);
			Assert.Contains("renderer loop_1_outer: loop_lit", shown);
			Assert.Contains("text phoneText: \"Loops: 1/3", shown);
			Assert.Equal(1, shown.Split('\n').Count(l => l == "renderer radarsphere: radar_green"));
			Assert.Null(Dot(s, "loop_0"));
			Assert.True(Dot(s, "loop_1").y < before, "loop 1 nearer the centre");
		}
	}

	// J14: the tutorial toasts of levels 1, 3, 4 and 17 in their order, with their arrows and
	// pull-back picture.
	[Fact]
	public void TutorialHintsComeInOrder() {
		using (Session s = Fly(1)) {
			s.Do("frames 70");
				string shown = Shown(s);
			Assert.Contains("text toast: \"Push the throttle up to gain speed.\"", shown);
			Assert.Contains("texture arrowLeftRH", shown);
			shown = s.Do("button Jump 1", "frames 20", "show");
			Assert.DoesNotContain("text toast", shown);
			Assert.DoesNotContain("arrowLeftRH", shown);
			shown = s.Do("frames 500", "show");
			Assert.Contains("text toast: \"Pull the stick back to take off.\"", shown);
			Assert.Contains("texture buttonInstr", shown);
			shown = s.Do("axis Vertical -1", "frames 40", "axis Vertical 0", "frames 60", "show");
			Assert.DoesNotContain("text toast", shown);
			Assert.DoesNotContain("buttonInstr", shown);
			Assert.Contains("text toast: \"Fly through the lit loops.\"", s.Do("frames 540", "show"));
			Assert.DoesNotContain("text toast", s.Do("frames 200", "show"));
		}
		string[] hints = { "3:The next loop is green on the radar.:arrowGPSRH", "4:Check the radar for the next loop.:arrowGPSRH", "17:Remember to check the radar.:" };
		foreach (string[] h in hints.Select(h => h.Split(':'))) {
			using (Session s = Fly(int.Parse(h[0]))) {
				s.Do("frames 70");
				string shown = Shown(s);
				Assert.Contains("text toast: \"" + h[1] + "\"", shown);
				if (h[2] != "") Assert.Contains("texture " + h[2], shown);
				shown = s.Do("button Jump 1", "frames 320", "show");
				Assert.DoesNotContain("text toast", shown);
				Assert.DoesNotContain("arrow", shown);
			}
		}
	}

	// Tilt (normalized acceleration) to the flags and amounts: the top, back-tilted, upside-down
	// and leftover branches, the dead band, clamping, and the 0.2 threshold.
	[Fact]
	public void TiltMapsToFlagsAndAmounts() {
		string[,] cases = {
			{ "0 -0.7071 -0.7071", "---- 0.00 0.00" }, // the band between 0.7 and 0.75
			{ "0 -0.9 -0.4359", "-D-- 0.30 0.00" }, // past the band
			{ "0 -0.5 0.866", "-D-- 1.00 0.00" }, // tilted back: -1.5 clamped
			{ "0 0.6 0.8", "-D-- 1.00 0.00" }, // upside down
			{ "0 0.5 -0.866", "U--- 1.00 0.00" }, // leftover branch: 1.5 clamped
			{ "-0.3 -0.3 -0.9055", "U-L- 1.00 0.50" }, // left by x / 0.6
			{ "-0.1 -0.3 -0.9487", "U--- 1.00 0.00" }, // -0.17: under the threshold
			{ "0.8 -0.3 -0.5196", "U--R 1.00 1.00" }, // clamped to 1
			{ "-0.5 0.5 -0.7071", "U-L- 1.00 1.00" }, // y above 0: full left
		};
		using (Session s = Fly(1, tilt: true)) {
			for (int i = 0; i < cases.GetLength(0); i++) {
				s.Do("tilt " + cases[i, 0], "frames 1");
				Assert.True(cases[i, 1] == Stick(s), cases[i, 0] + " gave " + Stick(s));
			}
		}
	}

	// Joystick touches to the flags and amounts: centre and dead zone, each direction by its
	// distance, and a corner clamped to length 1.
	[Fact]
	public void JoystickMapsToFlagsAndAmounts() {
		string[,] cases = {
			{ ".5 .5", "---- 0.00 0.00" }, { ".55 .45", "---- 0.00 0.00" },
			{ ".95 .5", "---R 0.00 0.90" }, { ".2 .5", "--L- 0.00 0.60" },
			{ ".5 .675", "U--- 0.35 0.00" }, { ".5 .1", "-D-- 0.80 0.00" },
			{ "1 1", "U--R 0.71 0.71" },
		};
		using (Session s = Fly(1, "Android")) {
			for (int i = 0; i < cases.GetLength(0); i++) {
				s.Do("touch joystickRH " + cases[i, 0], "frames 2"); // the joystick may update after ControlHandler
				Assert.True(cases[i, 1] == Stick(s), cases[i, 0] + " gave " + Stick(s));
				s.Do("untouch", "frames 2");
			}
			Assert.Equal("---- 0.00 0.00", Stick(s));
		}
	}

	// fixDegrees wraps into -180..180; validRoll refuses rolling further past 25 degrees.
	[Fact]
	public void FixDegreesWrapsAndValidRollStopsAt25() {
		using (Session s = Fly(1)) {
			dynamic plane = Plane(s);
			MethodInfo fix = ((object)plane).GetType().GetMethod("fixDegrees", BindingFlags.NonPublic | BindingFlags.Instance);
			float[,] angles = { { -10, -10 }, { 350, -10 }, { 190, -170 }, { 180, 180 }, { 540, 180 }, { 720, 0 }, { -190, 170 }, { -730, -10 }, { 45, 45 } };
			for (int i = 0; i < angles.GetLength(0); i++)
				Assert.Equal(angles[i, 1], (float)fix.Invoke(plane, new object[] { angles[i, 0] }), 3);
			Type vector = ((object)plane.body.transform.localEulerAngles).GetType();
			foreach (var (roll, left, right) in new[] { (24f, true, true), (26f, false, true), (334f, true, false), (336f, true, true) }) {
				plane.body.transform.localEulerAngles = (dynamic)Activator.CreateInstance(vector, 0f, 0f, roll);
				Assert.Equal((left, right), ((bool)plane.validRoll(false), (bool)plane.validRoll(true)));
			}
		}
	}

	// The top line writes each digit with the strings file's "numbers" entry; the seconds "s" only
	// for font 0 and not for Japanese or Chinese.
	[Fact]
	public void TopLineUsesTheLocalizedDigits() {
		using (Session s = Fly(1)) {
			dynamic loc = s.Get("Localization", "Instance");
			loc.ArrayStrings["numbers"] = "٠|١|٢|٣|٤|٥|٦|٧|٨|٩".Split('|');
			string[,] cases = { { "en", "0", "s" }, { "ja", "0", "" }, { "zh", "0", "" }, { "en", "1", "" } };
			for (int i = 0; i < cases.GetLength(0); i++) {
				loc.ISOLanguage = cases[i, 0];
				loc.SelectedFontID = int.Parse(cases[i, 1]);
				Assert.Matches("^\"Loops: ٠/٣ - Time: ٩[٤٥]" + cases[i, 2] + " - Altitude: ٠\"$", TopLine(s.Do("frames 7", "show")));
			}
		}
	}
}
