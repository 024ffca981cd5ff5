/*
 * Checks that a first start reaches the intro with both overlays and the Classic button, and
 * stores the first package, Alps, as unlocked in prefs.
 */
using Xunit;

public class StartTests {
	[Fact]
	public void StartShowsIntroWithOverlaysAndFirstPackageUnlocked() {
		var prefs = HostRun.NewPrefs();
		var output = HostRun.Run("wait 3\nlook\n", prefs);
		Assert.Contains("scene: IntroScene", output);
		Assert.Contains("BackOverlay", output);
		Assert.Contains("SettingOverlay", output);
		Assert.Contains("Classic", output);
		Assert.Contains("\"data.alps\": \"{\\\"locked\\\":false", System.IO.File.ReadAllText(prefs));
	}
}
