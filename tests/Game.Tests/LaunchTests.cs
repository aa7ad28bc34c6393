using System.IO;
using Xunit;

public class LaunchTests {
	// J1: each start adds one to numLoads in the PlayerPrefs file and loads scene 1 (the main menu).
	[Fact]
	public void LaunchCountsLoadsInTheFileAndShowsTheMainMenu() {
		string prefs = Path.GetTempFileName();
		using (Session s = new Session(prefs: prefs)) {
			string shown = s.Do("frames 10", "show");
			Assert.Contains("texture Play", shown);
			Assert.Contains("numLoads\t1", File.ReadAllText(prefs));
		}
		using (Session s = new Session(prefs: prefs)) {
			s.Do("frames 10");
			Assert.Contains("numLoads\t2", File.ReadAllText(prefs));
		}
		File.Delete(prefs);
	}
}
