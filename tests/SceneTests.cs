/*
 * Drives the host through user scripts and checks the snapshots that each "look" prints, split
 * apart by Looks. Each snapshot line gives an object's name, its sprite in brackets, its text in
 * quotes, its position after "@" and its alpha after "a=". Start closes the daily reward popup of
 * a first start, and ToStages goes on to the first package's stage list. Tests that pass a prefs
 * file check what persists between runs.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;
using static HostRun;

/// <summary>
/// Scenes, overlays, popups and the menu's UI parts, through the host as a user would.
/// </summary>
public class SceneTests {
	// Closes the daily reward popup of a first start.
	const string Start = "wait 1\ntap Close\nwait 1\n";
	/// <summary>
	/// Ends on the stage list of the first package, Alps.
	/// </summary>
	const string ToStages = Start + "tap Classic\nwait 2\ntap Package\nwait 2\n";

	[Fact]
	public void IntroClassicPlaysTheButtonEffectThenShowsPackagesAndBackKeyQuits() {
		// Restore opens a popup over a curtain at alpha 0.7. Half a second after Classic the
		// button effect replaces the button, a second later the package page shows with the arrow
		// still fading in, and by the next look nothing is partly transparent. Two escapes go back
		// to the intro and raise the quit alert, and "yes" quits.
		var output = HostRun.Run(Start + "look\ntap Restore\nwait 1\nlook\ntap Close\nwait 1\ntap Classic\nwait 0.5\nlook\nwait 1\nlook\nwait 1\nlook\n"
			+ "key escape\nwait 1\nkey escape\nwait 1\ntap yes\nwait 1\nlook\n");
		var looks = Looks(output);
		Assert.Contains("Classic [btn_classic]", looks[0]);
		Assert.DoesNotContain("Expansion", looks[0]);
		Assert.Contains("HintCount \"x4\"", looks[1]);
		Assert.Contains("Curtain [popup_curtain] @0,0 a=0.7", looks[1]);
		Assert.Contains("ClassicEffect", looks[2]);
		Assert.DoesNotContain("Classic [btn_classic]", looks[2]);
		Assert.Contains("scene: PackageScene", looks[3]);
		Assert.Matches(@"Right \[btn_arrow_right\] \(button\) @\S+ a=0\.\d+\n", looks[3]);
		Assert.Contains("Package [stage_box_alps]", looks[4]);
		Assert.DoesNotContain(" a=", looks[4]);
		Assert.Contains("device: alert \"Quit\"", output);
		// Five looks, because the look after "yes" never runs.
		Assert.Equal(5, looks.Length);
	}

	[Fact]
	public void DailyRewardShowsAtTheFirstStartOnlyAndGivesAHint() {
		var prefs = HostRun.NewPrefs();
		var first = Looks(HostRun.Run("wait 1\nlook\n", prefs))[0];
		Assert.Contains("DailyRewardPopup", first);
		// The reward of 4 hints is stored as escaped JSON inside a string, hence the backslashes.
		Assert.Contains("[\\\"Hint\\\",4]", File.ReadAllText(prefs));
		var next = Looks(HostRun.Run("wait 1\nlook\n", prefs))[0];
		Assert.Contains("scene: IntroScene", next);
		Assert.DoesNotContain("DailyRewardPopup", next);
	}

	[Theory]
	[InlineData("01/02/2020 10:00:00")]
	[InlineData("not a date")]
	public void DailyRewardShowsAgainAfterADayOrWhenTheDateIsUnreadable(string date) {
		var prefs = HostRun.NewPrefs();
		// Prefs holding only a reward date: an old date and an unreadable one both bring the popup
		// back and replace the stored value.
		File.WriteAllText(prefs, "{\"dailyRewardDate\":\"" + date + "\"}");
		Assert.Contains("DailyRewardPopup", Looks(HostRun.Run("wait 1\nlook\n", prefs))[0]);
		Assert.DoesNotContain(date, File.ReadAllText(prefs));
	}

	[Fact]
	public void PackageArrowsTurnPagesAndALockedTileTellsTheShortfall() {
		// Right turns to Himalayas, whose locked tile opens the shortfall popup; escape closes it,
		// Left returns to Alps, and Package enters it.
		var looks = Looks(HostRun.Run(Start + "tap Classic\nwait 2\nlook\ntap Right\nwait 1\nlook\ntap Package\nwait 1\nlook\n"
			+ "key escape\nwait 1\ntap Left\nwait 1\ntap Package\nwait 2\nlook\n"));
		Assert.Contains("Right [", looks[0]);
		Assert.DoesNotContain("Left [", looks[0]);
		Assert.Contains("BGTop [alps_top]", looks[0]);
		Assert.Contains("Package [stage_box_himalayas]", looks[1]);
		Assert.Contains("UnlockStarCnt \"36\"", looks[1]);
		Assert.Contains("Left [", looks[1]);
		Assert.Contains("BGTop [himalayas_top]", looks[1]);
		Assert.DoesNotContain("alps_top", looks[1]);
		// A shortfall of all 36 stars, since none have been earned.
		Assert.Contains("Shortage \"36\"", looks[2]);
		Assert.Contains("scene: StageScene", looks[3]);
		Assert.Contains("Title \"ALPS\"", looks[3]);
		Assert.DoesNotContain("PackageLockedPopup", looks[3]);
	}

	[Fact]
	public void APackageViewedWithEnoughStarsUnlocksWithIceAndItsPageIsRemembered() {
		// An Alps score of 36 meets Himalayas' requirement, so viewing its page unlocks it with
		// the ice effect.
		var prefs = Prefs("data.alps", "{\"locked\":false,\"score\":36,\"page\":0,\"achievement\":0}");
		var output = HostRun.Run("wait 1\ntap Classic\nwait 2\ntap Right\nwait 1\nlook\ntap Package\nwait 2\ntap Back\nwait 1\nlook\n", prefs);
		var looks = Looks(output);
		Assert.Contains("Unlock!", output);
		Assert.Contains("IceCrash", looks[0]);
		Assert.Contains("PlayIcon", looks[0]);
		Assert.DoesNotContain("Locked [", looks[0]);
		Assert.Contains("scene: PackageScene", looks[1]);
		// Back from the stage list returns to the Himalayas page, not the first page.
		Assert.Contains("Package [stage_box_himalayas]", looks[1]);
	}

	[Fact]
	public void StageTilesShowLocksAndTheOpenLevelLeadsToPlayAndBackEachStep() {
		// Tapping locked Level2 logs "Locked !!!" and stays on the list; Level1 opens play, and
		// each Back steps up one scene.
		var output = HostRun.Run(ToStages + "tap Level2\nwait 1\nlook\ntap Level1\nwait 1\nlook\ntap Back\nwait 1\nlook\ntap Back\nwait 1\nlook\n");
		var looks = Looks(output);
		Assert.Contains("Level1 [level_btn_open]", looks[0]);
		Assert.Contains("Level2 [level_btn_locked]", looks[0]);
		// Alps has exactly 24 levels.
		Assert.Contains("Level24 [", looks[0]);
		Assert.DoesNotContain("Level25", looks[0]);
		Assert.Contains("Locked !!!", output);
		Assert.Contains("scene: StageScene", looks[0]);
		Assert.Contains("scene: PuzzlePlayScene", looks[1]);
		Assert.DoesNotContain("Setting [", looks[1]);
		Assert.Contains("scene: StageScene", looks[2]);
		Assert.Contains("scene: PackageScene", looks[3]);
	}

	[Fact]
	public void SettingTogglesFlipTheirOffIconsSoundEffectsStopAndTheAlarmStaysAfterARestart() {
		// The same prefs file is reused for the restart at the end.
		var prefs = Prefs();
		// Two moves past Alps level 1's one hint lose a star, with its sound until Sound is off.
		const string Waste = "tap Level1\nwait 2\ndrag 0 0.95 -1.9 0.95\nwait 1.5\ndrag -1.9 0.95 0 0.95\nwait 1.5\n";
		var output = HostRun.Run("wait 1\ntap Classic\nwait 2\ntap Package\nwait 2\n" + Waste + "tap Back\nwait 2\n"
			+ "tap Setting\nwait 0.5\nlook\ntap Music\ntap Sound\ntap Alarm\nlook\n" + Waste + "look\n", prefs);
		var looks = Looks(output);
		// The failure sound plays before Sound is turned off and never after.
		Assert.Contains("audio: play try_again", output.Split("> tap Sound")[0]);
		Assert.DoesNotContain("audio: play try_again", output.Split("> tap Sound")[1]);
		// Undo, shown after a move, is not left faded out by the scene's last exit.
		Assert.Contains("Undo [btn_undo] (button) @-4,17\n", looks[2]);
		// Before the toggles only the alarm shows its off icon; the taps flip all three.
		Assert.Contains("AlarmOff", looks[0]);
		Assert.DoesNotContain("MusicOff", looks[0]);
		Assert.DoesNotContain("SoundOff", looks[0]);
		Assert.Contains("MusicOff", looks[1]);
		Assert.Contains("SoundOff", looks[1]);
		Assert.DoesNotContain("AlarmOff", looks[1]);
		// A restart with the same prefs still has the alarm on, so that setting persists.
		var again = Looks(HostRun.Run("wait 1\ntap Setting\nwait 0.5\nlook\n", prefs))[0];
		Assert.DoesNotContain("AlarmOff", again);
	}

	[Fact]
	public void BackButtonShowsOffTheIntroAndBackKeyStepsBack() {
		var looks = Looks(HostRun.Run(Start + "look\ntap Classic\nwait 2\nlook\ntap Package\nwait 2\ntap Level1\nwait 1\n"
			+ "key escape\nwait 1\nlook\nkey escape\nwait 1\nlook\ntap Back\nwait 1\nlook\n"));
		// The intro hides the back button and every later scene shows it.
		Assert.DoesNotContain("Back [btn_back]", looks[0]);
		Assert.Contains("Back [btn_back]", looks[1]);
		// Escape steps from play to the stage list, then to the package page; Back returns to the
		// intro.
		Assert.Contains("scene: StageScene", looks[2]);
		Assert.Contains("scene: PackageScene", looks[3]);
		Assert.Contains("scene: IntroScene", looks[4]);
		Assert.DoesNotContain("Back [btn_back]", looks[4]);
	}

	[Fact]
	public void PopupsOpenedByNameShowTheirParameterAndCloseOnATap() {
		var prefs = HostRun.NewPrefs();
		// Each popup is opened by name, with its parameter where it has one, and closed by tapping
		// its own part.
		var looks = Looks(HostRun.Run(ToStages + "tap Level1\nwait 1\nopen TipPopup\nwait 1\nlook\ntap Tip\nwait 1\n"
			+ "open OpenPopup\nwait 1\nlook\ntap StageImage\nwait 1\nopen PackageUnlockedPopup Alps\nwait 1\nlook\ntap PackageBg\nwait 1\n"
			+ "open ClearPopup 2\nwait 1\nlook\ntap Next\nwait 1\nopen GameOverPopup 1234\nwait 1\nlook\ntap Retry\nwait 1\n"
			+ "open ReviewPopup\nwait 1\ntap Close\nwait 1\nlook\n", prefs));
		Assert.Contains("Tip [play_tip01]", looks[0]);
		Assert.Contains("StageImage [stage_box_himalayas]", looks[1]);
		Assert.DoesNotContain("TipPopup", looks[1]);
		Assert.Contains("PackageBg [stage_box_alps]", looks[2]);
		// ClearPopup 2 shows two stars and not a third.
		Assert.Contains("Star2 [clear_star]", looks[3]);
		Assert.DoesNotContain("Star3 [clear_star]", looks[3]);
		// The score 1234 is shown with a thousands separator.
		Assert.Contains("Score \"1,234\"", looks[4]);
		Assert.DoesNotContain("Popup @", looks[5]);
		// Closing the review popup stores today's date in yyyy/MM/dd form.
		Assert.Contains(DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), File.ReadAllText(prefs));
	}

	[Fact]
	public void LoadingSceneRunsItsDotsThenReachesTheIntro() {
		// After one unit two dots show; two units later the intro is reached.
		var looks = Looks(HostRun.Run(Start + "open LoadingScene\nwait 1\nlook\nwait 2\nlook\n"));
		Assert.Contains("scene: LoadingScene", looks[0]);
		Assert.Contains("Dot2 [loading_dot]", looks[0]);
		Assert.DoesNotContain("Dot3", looks[0]);
		Assert.Contains("scene: IntroScene", looks[1]);
	}

	[Fact]
	public void WhileLockedTapsAndTheBackKeyAreIgnored() {
		// Within 0.3 s of Classic the transition holds input, so the Arcade tap and the escape
		// both do nothing.
		var output = HostRun.Run(Start + "tap Classic\nwait 0.3\ntap Arcade\nkey escape\nwait 2\nlook\n");
		Assert.Contains("scene: PackageScene", Looks(output)[0]);
		Assert.DoesNotContain("device: alert", output);
		Assert.DoesNotContain("ArcadePlayScene", output);
	}

	[Fact]
	public void OnlyTheTopPopupTakesTapsAndTheBackKeyClosesItBeforeTheScene() {
		// Taps on Back and Buy are refused while the locked-package popup is on top; escape closes
		// it, then the hint popup, and only then does Back leave the scene.
		var output = HostRun.Run(Start + "tap Classic\nwait 2\nopen HintPopup\nwait 1\nopen PackageLockedPopup 5\nwait 1\ntap Back\ntap Buy\n"
			+ "key escape\nwait 1\nlook\nkey escape\nwait 1\nlook\ntap Back\nwait 1\nlook\n");
		var looks = Looks(output);
		Assert.Contains("Back is under PackageLockedPopup", output);
		Assert.Contains("Buy is under PackageLockedPopup", output);
		Assert.DoesNotContain("PackageLockedPopup", looks[0]);
		Assert.Contains("HintPopup", looks[0]);
		Assert.DoesNotContain("HintPopup", looks[1]);
		Assert.Contains("scene: PackageScene", looks[1]);
		Assert.Contains("scene: IntroScene", looks[2]);
	}
}
