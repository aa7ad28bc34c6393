using System.IO;
using System.Linq;
using Xunit;

public class MenuTests {
	// A PlayerPrefs file with these int keys saved, as earlier play would leave it.
	static string Saved(params (string key, int value)[] ints) {
		string prefs = Path.GetTempFileName();
		File.WriteAllLines(prefs, ints.Select(p => "i\t" + p.key + "\t" + p.value));
		return prefs;
	}

	static (string, int)[] Badges(int from, int to, int value) {
		return Enumerable.Range(from, to - from + 1).Select(i => ("badges_" + i, value)).ToArray();
	}

	static dynamic Active(Session s, string name) {
		return s.Call("UnityEngine.Engine", "FindActive", name);
	}

	// J2: play opens the level select; free play asks for 10 unlocked levels as counted at the last
	// level-select refresh (popup, closed by its button), then opens the level 0 briefing and loads
	// free play; more games prints the URL.
	[Fact]
	public void MainMenuPlayFreePlayAndMoreGames() {
		string prefs = Saved(Badges(1, 10, 1).Append(("controls_2", 1)).ToArray());
		using (Session s = new Session(prefs: prefs)) {
			s.Do("frames 10");
			Assert.Contains("[url] ", s.Do("click MoreGames"));
			s.Do("click FreePlay");
			Assert.Contains("texture EndlessPopup", s.Show());
			s.Do("click EndlessClose");
			Assert.DoesNotContain("EndlessPopup", s.Show());
			s.Do("click Play");
			Assert.Contains("text LevelSelectStars", s.Show());
			s.Do("click undo", "click FreePlay");
			string brief = s.Show();
			Assert.Contains("text briefTitle: \"Free play\"", brief);
			Assert.DoesNotContain("EndlessPopup", brief);
			s.Do("click BriefGo", "frames 5");
			Assert.Contains("text phoneText: \"Free play!", s.Show());
		}
		File.Delete(prefs);
	}

	// J3: locks per saved badge (level 1 open unsaved), locked levels ignore clicks, the star
	// total; page arrows slide 11.714 apart and rename; back to the main menu; F6 opens all.
	[Fact]
	public void LevelSelectLocksPagesBackAndF6() {
		string prefs = Saved(("badges_2", 4), ("badges_3", 2));
		using (Session s = new Session(prefs: prefs)) {
			s.Do("frames 10", "click Play");
			string shown = s.Show();
			Assert.Contains("text LevelSelectStars: \"Stars: 4/120\"", shown);
			Assert.Contains("renderer lock_1: select_blank", shown);
			Assert.Contains("renderer lock_2: select_full", shown);
			Assert.Contains("renderer lock_3: select_one", shown);
			Assert.Contains("renderer lock_4: select_lock", shown);
			s.Do("click 4");
			Assert.DoesNotContain("briefTitle", s.Show());
			dynamic screen = ((dynamic)s.Get("Menu_LevelSelect", "self")).LevelSelectScreen.transform;
			s.Do("click toggleViewTo2", "frames 30");
			Assert.Equal(11.714f, (float)screen.localPosition.x, 3);
			Assert.Contains("renderer toggleViewTo1: arrow", s.Show());
			s.Do("click toggleViewTo3", "frames 30");
			Assert.Equal(23.428f, (float)screen.localPosition.x, 3);
			Assert.DoesNotContain("toggleViewTo3", s.Show());
			s.Do("key F6");
			shown = s.Show();
			Assert.Contains("Stars: 999/120", shown);
			Assert.DoesNotContain("renderer lock_", shown);
			s.Do("click undo");
			shown = s.Show();
			Assert.Contains("texture Play", shown);
			Assert.DoesNotContain("LevelSelectStars", shown);
		}
		File.Delete(prefs);
	}

	// J4: an open level's briefing shows its title and time limit, asks for an interstitial the
	// first time only; Return (or its button) loads the level.
	[Fact]
	public void BriefingShowsLevelAndLoadsIt() {
		string prefs = Saved(("controls_2", 1));
		using (Session s = new Session(prefs: prefs)) {
			s.Do("frames 10", "click Play");
			Assert.Contains("[ads] interstitial asked for", s.Do("click 1"));
			string brief = s.Show();
			Assert.Contains("text briefTitle: \"Level 1\"", brief);
			Assert.Contains("text briefTime: \"Time limit: 95s\"", brief);
			s.Do("key Return", "frames 5");
			Assert.Contains("body plane_707_0_body", s.Show());
			Assert.Equal(1, (int)s.Get("Menu_LevelSelect", "currentLevelID"));
			s.Do("click btnPauseRH", "click PauseExit", "click Play");
			Assert.DoesNotContain("interstitial", s.Do("click 1"));
			s.Do("click BriefGo", "frames 5");
			Assert.Contains("body plane_707_0_body", s.Show());
		}
		File.Delete(prefs);
	}

	// J13: plane selection from the level select and the pause menu: the hint shows and closes,
	// a pick is saved and confirmed, closing returns to the level select, and the next level flies it.
	[Fact]
	public void PlaneSelectionSavesThePlaneFlownNext() {
		string prefs = Saved(("controls_2", 1));
		using (Session s = new Session(prefs: prefs)) {
			s.Do("frames 10", "click Play", "click planeselect");
			Assert.Contains("texture PlaneHint", s.Show());
			s.Do("click PlaneHintClose");
			Assert.DoesNotContain("PlaneHint", s.Show());
			s.Do("click plane_707_1");
			Assert.Contains("texture PlaneConfirm", s.Show());
			Assert.Contains("SelectedPlane\tplane_707_1", File.ReadAllText(prefs));
			s.Do("click PlaneConfirmClose");
			string shown = s.Show();
			Assert.Contains("text LevelSelectStars", shown);
			Assert.DoesNotContain("PlaneConfirm", shown);
			s.Do("click 1", "click BriefGo", "frames 5");
			Assert.Contains("body plane_707_1_body", s.Show());
			s.Do("click btnPauseRH", "click PausePlanes");
			shown = s.Show();
			Assert.Contains("texture PlaneHint", shown);
			Assert.DoesNotContain("body plane_", shown);
		}
		File.Delete(prefs);
	}

	// J17: the coin bobs and spins; the fire is a radar dot and goes with the level; the full-screen
	// texture fills the screen; the test-only object is gone with no level chosen.
	[Fact]
	public void SceneryScripts() {
		string prefs = Saved(("controls_2", 1));
		using (Session s = new Session(prefs: prefs)) {
			s.Do("frames 10");
			Assert.Null(Active(s, "TestStuff"));
			dynamic full = Active(s, "Fullscreen");
			dynamic inset = full.GetComponent(((object)full).GetType().Assembly.GetType("UnityEngine.GUITexture")).pixelInset;
			Assert.Equal(new[] { 0f, 0f, 1280f, 720f }, new float[] { inset.x, inset.y, inset.width, inset.height });
			s.Do("click Play", "click 1", "click BriefGo", "frames 5");
			string shown = s.Show();
			Assert.Contains("renderer fire: fire", shown);
			Assert.Contains("renderer radarsphere: radar_dot", shown);
			dynamic coin = Active(s, "coin").transform;
			float y0 = coin.localPosition.y, a0 = coin.localEulerAngles.y;
			s.Do("frames 20");
			Assert.NotEqual(y0, (float)coin.localPosition.y);
			Assert.NotEqual(a0, (float)coin.localEulerAngles.y);
			s.Do("click btnPauseRH", "click PauseExit");
			shown = s.Show();
			Assert.DoesNotContain("fire", shown);
			Assert.DoesNotContain("radarsphere", shown);
		}
		File.Delete(prefs);
	}

	// J18: the cheats toggle flips Persistent.testing; on, the level select opens all levels
	// with 999 stars.
	[Fact]
	public void CheatsToggleOpensAllLevels() {
		using (Session s = new Session()) {
			s.Do("frames 10", "click Cheats");
			Assert.True((bool)s.Get("Persistent", "testing"));
			s.Do("click Play");
			string shown = s.Show();
			Assert.Contains("Stars: 999/120", shown);
			Assert.DoesNotContain("renderer lock_", shown);
			s.Do("click 7");
			Assert.Contains("text briefTitle: \"Level 7\"", s.Show());
		}
		using (Session s = new Session()) {
			s.Do("frames 10", "click Cheats", "click Cheats");
			Assert.False((bool)s.Get("Persistent", "testing"));
		}
	}

	// Rule: refresh maps badges 0..5 to lock, blank, one, two, full, lock (level 1 blank when
	// unsaved), adds b-1 stars for each saved b > 0, and counts those levels as unlocked.
	[Fact]
	public void RefreshBadgeMaterialsStarsAndUnlockCount() {
		string[] material = { "select_lock", "select_blank", "select_one", "select_two", "select_full", "select_lock" };
		string prefs = Saved(Enumerable.Range(0, 6).Select(b => ("badges_" + (b + 2), b)).ToArray());
		using (Session s = new Session(prefs: prefs)) {
			s.Do("frames 10", "click Play");
			string shown = s.Show();
			Assert.Contains("renderer lock_1: select_blank", shown);
			for (int b = 0; b < 6; b++) Assert.Contains("renderer lock_" + (b + 2) + ": " + material[b] + "\n", shown);
			Assert.Contains("Stars: 10/120", shown);
			Assert.Equal(5, (int)((dynamic)s.Get("Persistent", "self")).MaxLevelsUnlocked);
		}
		File.Delete(prefs);
	}
}
