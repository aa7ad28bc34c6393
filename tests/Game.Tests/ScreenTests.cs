using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// J9, J10, J11, J12, J15, J16: the screens that end, pause and leave a level, and the rules under them.
public class ScreenTests {
	static readonly string[] ToLevel1 = { "frames 10", "click Play", "click 1", "click BriefGo", "click ControlButtons" };

	static Type T(Session s, string type) {
		return ((object)s.Get("Persistent", "self")).GetType().Assembly.GetType(type);
	}

	static void Set(Session s, string type, string field, object value) {
		T(s, type).GetField(field).SetValue(null, value);
	}

	static void Pref(Session s, string key, object value) {
		s.Call("UnityEngine.PlayerPrefs", value is int ? "SetInt" : "SetFloat", key, value);
	}

	static int Count(string text, string part) {
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	static dynamic Plane(Session s) {
		return s.Get("Motorcycle_Controller", "Instance");
	}

	// A fresh start flying level n with the button controls saved, loaded from the level select as
	// the briefing's button loads it; prefs are saved before the game starts.
	static Session InLevel(int n, params (string, object)[] prefs) {
		Session s = new Session();
		Pref(s, "controls_2", 1);
		foreach ((string key, object value) in prefs) Pref(s, key, value);
		s.Do("frames 10", "click Play");
		s.Call("Menu_LevelSelect", "LoadLevel", n, false);
		s.Do("frames 10");
		return s;
	}

	// J9: taxi through the loops onto the pad and brake to a stop: full win, badge 4, level 2 unlocked;
	// Next opens level 2's briefing.
	[Fact]
	public void LandingOnThePadWinsAndNextOpensTheNextBriefing() {
		using (Session s = new Session()) {
			s.Do(ToLevel1);
			string won = s.Do("touch throttleBackgroundRH 0.5 1", "frames 5", "untouch", "frames 1000", "button Fire2 1", "frames 300", "show");
			Assert.Contains("text winText1: \"Level complete!\"", won);
			Assert.Equal(3, Count(won, ": star_gold"));
			string prefs = File.ReadAllText(s.Prefs);
			Assert.Contains("badges_1\t4", prefs);
			Assert.Contains("badges_2\t1", prefs);
			Assert.Contains("text briefTitle: \"Level 2\"", s.Do("button Fire2 0", "click WinNext", "show"));
		}
	}

	// J9: level 5 ends at its last loop: passing every loop in time wins in full, without landing.
	[Fact]
	public void PassingALastLoopWins() {
		using (Session s = InLevel(5)) {
			string won = s.Do("touch throttleBackgroundRH 0.5 1", "frames 5", "untouch", "frames 1000", "show");
			Assert.Contains("text winText1: \"Level complete!\"", won);
			Assert.Equal(3, Count(won, ": star_gold"));
			string prefs = File.ReadAllText(s.Prefs);
			Assert.Contains("badges_5\t4", prefs);
			Assert.Contains("badges_6\t1", prefs);
		}
	}

	// J9 rules: LevelComplete's badge (2 + all loops + in time), the best kept, the next level unlocked
	// (never lowered), the message and gold stars; Next after level 30 returns to the level select;
	// level 0 shows and saves nothing.
	[Theory]
	[InlineData(7, true, false, 0, 3, 2, 2, "lateComplete", 2, "text briefTitle: \"Level 8\"")]
	[InlineData(12, false, true, 4, 4, 0, 1, "missComplete", 2, "text briefTitle: \"Level 13\"")]
	[InlineData(30, false, false, 0, 2, 0, 1, "missComplete", 1, "renderer undo: back")]
	[InlineData(0, true, true, 0, 0, 0, 0, null, 0, null)]
	public void LevelCompleteSavesTheBestBadgeAndUnlocksTheNext(int level, bool allLoops, bool inTime, int prior, int badge, int nextPrior, int next, string message, int stars, string afterNext) {
		using (Session s = InLevel(level, ("badges_" + level, prior), ("badges_" + (level + 1), nextPrior))) {
			Set(s, "LoopScript", "did_get_all_loops", allLoops);
			Plane(s).timeLeft = inTime ? 5f : -1f;
			s.Call("Menu_LevelSelect", "LevelComplete");
			string shown = s.Show(), prefs = File.ReadAllText(s.Prefs);
			Assert.Equal(stars, Count(shown, ": star_gold"));
			Assert.Contains("badges_" + level + "\t" + badge + "\n", prefs);
			Assert.Contains("badges_" + (level + 1) + "\t" + next + "\n", prefs);
			if (message == null) {
				Assert.DoesNotContain("winText1", shown);
				return;
			}
			dynamic strings = ((dynamic)s.Get("Localization", "Instance")).TextStrings;
			Assert.Contains("text winText1: \"" + strings[message] + "\"", shown);
			Assert.Contains(afterNext, s.Do("click WinNext", "show"));
		}
	}

	// J10: take off, then push the nose down onto the runway: the restart screen with the hard-landing
	// reason; R reloads the level there, and so does R from the pause menu. Backing off the runway
	// into the water crashes with the run's default reason.
	[Fact]
	public void LandingTooHardCrashesAndRestartReloads() {
		using (Session s = new Session()) {
			s.Do(ToLevel1);
			string crashed = s.Do("button Jump 1", "frames 480", "axis Vertical -1", "frames 200", "axis Vertical 1", "frames 240", "show");
			Assert.Contains("text restartText1: \"You landed too hard!\"", crashed);
			Assert.Contains("texture Restart\n", crashed);
			string again = s.Do("button Jump 0", "axis Vertical 0", "key R", "frames 10", "show");
			Assert.DoesNotContain("texture Restart\n", again);
			Assert.Contains("text phoneText: \"Loops: 0/3 - Time: 95s", again);
			Assert.Contains("body plane_707_0_body: position (0.00, 0.75, 3.00)", again);
			Assert.Contains("numPlays\t2", File.ReadAllText(s.Prefs));
			s.Do("frames 60", "click btnPauseRH", "key R", "frames 10");
			Assert.Contains("numPlays\t3", File.ReadAllText(s.Prefs));
			crashed = s.Do("touch throttleBackgroundRH 0.5 1", "frames 5", "untouch", "click gearSwitch", "frames 480", "show");
			Assert.Contains("text restartText1: \"You flew too close and crashed!\"", crashed);
		}
	}

	// J10 rules: Restart on the crash screen asks for an interstitial on the 6th, 11th ... restart
	// (level 0: 4th, 7th ...); the 8th crash without a win makes the next load ask for controls.
	[Theory]
	[InlineData(1, "6,11")]
	[InlineData(0, "4,7,10")]
	public void RestartsAskForInterstitialsAndEightCrashesAskForControls(int level, string interstitials) {
		using (Session s = InLevel(level)) {
			List<int> ads = new List<int>(), asked = new List<int>();
			for (int i = 1; i <= 11; i++) {
				((dynamic)s.Get("BodyTrigger", "currentTrigger")).doCrash(null);
				string printed = s.Do("click Restart", "frames 5", "show");
				if (printed.Contains("interstitial asked for")) ads.Add(i);
				if (printed.Contains("texture ControlButtons")) {
					asked.Add(i);
					s.Do("click ControlButtons");
				}
			}
			Assert.Equal(interstitials, string.Join(",", ads));
			Assert.Equal(new[] { 8 }, asked);
		}
	}

	// J10 rule: showRestartScreenBasic shows crashReasons[crash_reason] for reasons 0 to 4.
	[Fact]
	public void TheRestartScreenShowsTheReasonFromTheStringsFile() {
		using (Session s = new Session()) {
			s.Do("frames 10");
			string[] reasons = ((dynamic)s.Get("Localization", "Instance")).ArrayStrings["crashReasons"];
			for (int r = 0; r <= 4; r++) {
				Set(s, "Persistent", "crash_reason", r);
				s.Call("Menu_Ingame", "showRestartScreenBasic");
				Assert.Contains("text restartText1: \"" + reasons[r] + "\"", s.Show());
			}
		}
	}

	// J11: pause stops time, mutes the engine and shows the menu; resume undoes it; camera cycles
	// 1, 2, 0; switch hand saves handed 2, relabels, moves controls and radar; controls opens the
	// scheme screen; exit returns to the main menu.
	[Fact]
	public void PauseMenuPausesAndItsButtonsWork() {
		using (Session s = new Session()) {
			s.Do(ToLevel1);
			s.Do("frames 30");
			Assert.Contains("texture PauseResume", s.Do("click btnPauseRH", "show"));
			Assert.Equal(0f, s.Get("UnityEngine.Time", "timeScale"));
			Assert.Equal(0f, (float)Plane(s).audioSource.volume);
			Assert.DoesNotContain("texture PauseResume", s.Do("click PauseResume", "show"));
			Assert.Equal(1f, s.Get("UnityEngine.Time", "timeScale"));
			Assert.Equal(1f, (float)Plane(s).audioSource.volume);

			s.Do("click btnPauseRH");
			List<int> modes = new List<int>();
			for (int i = 0; i < 3; i++) {
				s.Do("click PauseCamera");
				modes.Add((int)((dynamic)s.Get("CameraFollow", "Instance")).CurCameraMode);
			}
			Assert.Equal(new[] { 1, 2, 0 }, modes);

			dynamic radar = ((dynamic)s.Get("Persistent", "self")).radar_quad.transform;
			Assert.True((float)radar.position.x < 0);
			string hand = s.Do("click PauseHand", "frames 2", "show");
			Assert.Contains("handed\t2", File.ReadAllText(s.Prefs));
			Assert.Contains("text PauseHandLabel: \"Right hand\"", hand);
			Assert.Contains("texture joystickLH", hand);
			Assert.DoesNotContain("texture joystickRH", hand);
			Assert.True((float)radar.position.x > 0);

			Assert.Contains("texture ControlButtons", s.Do("click PauseControls", "show"));
			Assert.Contains("controls_2\t-1", File.ReadAllText(s.Prefs));
			Assert.Contains("texture Play", s.Do("click ControlButtons", "click btnPauseLH", "click PauseExit", "show"));
		}
	}

	// J12: Escape shows the back screen on the main menu and in play, where it pauses; Continue
	// restores the earlier pause state (running or paused); Exit quits.
	[Fact]
	public void BackKeyShowsTheBackScreenAndContinueRestoresThePause() {
		using (Session s = new Session()) {
			Assert.Contains("texture BackContinue", s.Do("frames 10", "key Escape", "show"));
			Assert.DoesNotContain("texture BackContinue", s.Do("click BackContinue", "show"));
			s.Do(ToLevel1.Skip(1).ToArray());
			Assert.Contains("texture BackContinue", s.Do("key Escape", "show"));
			Assert.Equal(0f, s.Get("UnityEngine.Time", "timeScale"));
			s.Do("click BackContinue");
			Assert.Equal(1f, s.Get("UnityEngine.Time", "timeScale"));
			s.Do("click btnPauseRH", "key Escape", "click BackContinue");
			Assert.Equal(0f, s.Get("UnityEngine.Time", "timeScale"));
			Assert.Contains("[quit]", s.Do("key Escape", "click BackExit"));
		}
	}

	// J15: the enjoy screen; no goes to the next level's briefing; yes opens the rate screen, whose
	// rate button opens the store URL and the level select.
	[Fact]
	public void RateScreensLeadToNextLevelOrStore() {
		using (Session s = InLevel(3)) {
			s.Call("Menu_Ingame", "showEnjoyScreen");
			Assert.Contains("texture EnjoyYes", s.Show());
			Assert.Contains("text briefTitle: \"Level 4\"", s.Do("click EnjoyNo", "show"));
			s.Call("Menu_Ingame", "showEnjoyScreen");
			Assert.Contains("texture RateYes", s.Do("click EnjoyYes", "show"));
			string rated = s.Do("click RateYes", "show");
			Assert.Contains("[url] " + s.Get("StaticBits", "rateURL"), rated);
			Assert.Contains("renderer undo: back", rated);
		}
	}

	static string[] HeightScreen(Session s, float height) {
		T(s, "Motorcycle_Controller").GetProperty("vehiclePos").SetValue(Plane(s), height);
		s.Call("Menu_Ingame", "showRestartScreen");
		dynamic m = s.Get("Menu_Ingame", "self");
		return new string[] { m.medalText1.text, m.bestScore1.text, m.myScore1.text };
	}

	// J16: the saved best and medal show; a worse run keeps them; a new best is saved and raises the medal.
	[Fact]
	public void HeightScreenShowsTheSavedBestAndRaisesTheMedalOnANewBest() {
		using (Session s = InLevel(1, ("best", 150f), ("medal", 3))) {
			Assert.Equal(new[] { "Medal: Gold", "150m", "50m" }, HeightScreen(s, 50.7f));
			Assert.Equal(new[] { "Medal: Platinum", "250m", "250m" }, HeightScreen(s, 250.2f));
			string prefs = File.ReadAllText(s.Prefs);
			Assert.Contains("best\t250", prefs);
			Assert.Contains("medal\t4", prefs);
		}
	}

	// J16 rule: a new best above 20, 40, 100, 200 gives medal 1, 2, 3, 4 (shown by name); the floored height counts.
	[Fact]
	public void MedalThresholds() {
		using (Session s = InLevel(1)) {
			foreach ((float height, int medal) in new[] { (20.9f, 0), (21f, 1), (40f, 1), (41f, 2), (100f, 2), (101f, 3), (200f, 3), (201f, 4) }) {
				Pref(s, "best", 0f);
				Pref(s, "medal", 0);
				Assert.Equal("Medal: " + new[] { "None", "Bronze", "Silver", "Gold", "Platinum" }[medal], HeightScreen(s, height)[0]);
				Assert.True(medal == (int)s.Call("UnityEngine.PlayerPrefs", "GetInt", "medal", 0), height + " gives medal " + medal);
			}
		}
	}
}
