using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static HostRun;

/// <summary>
/// Classic and arcade play, the tutorial and the achievements, through the host as a user would.
/// The board is at the world origin: cell (x, y) is at ((x - 3) * 1.9, (y + 0.5) * 1.9).
/// </summary>
public class PuzzleJobTests {
	const string Start = "wait 3\ntap Close\nwait 1\n";
	const string ToAlps = "tap Classic\nwait 3\ntap Package\nwait 3\n";

	static string Drag(int x1, int y1, int x2, int y2) {
		return string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}\nwait 1.5\n",
			(x1 - 3) * 1.9f, (y1 + 0.5f) * 1.9f, (x2 - 3) * 1.9f, (y2 + 0.5f) * 1.9f);
	}

	static string Level(int best) {
		return "{\"best\":" + best + ",\"locked\":false,\"hint\":false}";
	}

	// Alps level 1: one hint, (5,2) → (6,2). Shuffling (3,0) into the empty (2,0) and back wastes moves.
	const string Shuffle = "drag 0 0.95 -1.9 0.95\nwait 1.5\ndrag -1.9 0.95 0 0.95\nwait 1.5\n";

	[Fact]
	public void ClassicPlayCountsMovesStarsFailRetryNextAndUndoHint() {
		var prefs = HostRun.NewPrefs();
		var output = HostRun.Run(Start + ToAlps + "tap Level1\nwait 3\n" + Shuffle + Shuffle + "wait 1\nlook\ntap Retry\nwait 2\nlook\n"
			+ Shuffle + Drag(5, 2, 6, 2) + "wait 1\nlook\ntap Retry\nwait 2\n" + Drag(5, 2, 6, 2) + "wait 1\nlook\ntap Next\nwait 2\nlook\n"
			+ "tap Back\nwait 3\nlook\n", prefs);
		// Pooled blocks and crash effects handed out again start over with no SendMessage error.
		Assert.DoesNotContain("has no receiver", output);
		// The retry after the fail is tracked as a stage of its own, as is the retry after the clear.
		Assert.Equal(2, Count(output, "analytics: stage Alps_1 cleared"));
		var looks = Looks(output);
		Assert.Contains("fingerText \"move 4/1\"", looks[0]);
		Assert.Contains("FailPopup", looks[0]);
		Assert.Contains("fingerText \"move 0/1\"", looks[1]);
		Assert.DoesNotContain("FailPopup", looks[1]);
		Assert.Equal(6, Count(looks[1], "Block [ice_0"));
		Assert.Contains("fingerText \"move 3/1\"", looks[2]);
		Assert.Equal(1, Count(looks[2], "[clear_star]"));
		Assert.Contains("fingerText \"move 1/1\"", looks[3]);
		Assert.Equal(3, Count(looks[3], "[clear_star]"));
		Assert.Contains("levelText \"Level 2\"", looks[4]);
		Assert.Contains("scene: StageScene", looks[5]);
		Assert.Matches(@"Level1 \[level_btn_opened\].*\n.*\n.*\n.*Star1.*\n.*Star2.*\n.*Star3", looks[5]);
		Assert.Contains("Level2 [level_btn_open]", looks[5]);
		Assert.Contains("\"best\\\":3", File.ReadAllText(prefs));

		// Alps level 3 has no tutorial: Hint spends one and marks the move; Undo lays the level out again;
		// with none left, Hint opens HintPopup.
		prefs = Prefs("wallet_inventory", "[\"Hint\",1]", "data.alps.1", Level(3), "data.alps.2", Level(3), "data.alps.3", Level(0));
		looks = Looks(HostRun.Run("wait 3\n" + ToAlps + "tap Level3\nwait 3\ntap Hint\nwait 1\nlook\n" + Drag(3, 2, 2, 2)
			+ "look\ntap Undo\nwait 1\nlook\ntap Back\nwait 3\ntap Level3\nwait 3\ntap Hint\nwait 1\nlook\n", prefs));
		Assert.Contains("hintCount \"x0\"", looks[0]);
		Assert.Equal(2, Count(looks[0], "HintMark [hint_mark]"));
		Assert.Contains("fingerText \"move 1/1\"", looks[1]);
		Assert.Contains("fingerText \"move 0/1\"", looks[2]);
		Assert.DoesNotContain("Block [ice_01] @-0,4.75", looks[1]);
		Assert.Contains("Block [ice_01] @-0,4.75", looks[2]);
		Assert.Contains("HintPopup", looks[3]);
		Assert.Contains("\"hint\\\":true", File.ReadAllText(prefs));
		// The spent hint stays spent after a restart.
		Assert.Contains("hintCount \"x0\"", Looks(HostRun.Run("wait 3\n" + ToAlps + "tap Level3\nwait 3\nlook\n", prefs))[0]);
	}

	[Fact]
	public void TutorialShowsTheFingerOnAlpsOneAndFiveAndTheLockedIceTextOnAlaskaOne() {
		// Alps 1 to 5 through Next: level 5's finger on both hint moves in turn; Undo brings the first back.
		const string Next = "wait 1\ntap Next\nwait 2\n";
		var alps = Looks(HostRun.Run(Start + ToAlps + "tap Level1\nwait 3\nlook\n" + Drag(5, 2, 6, 2) + Next + Drag(2, 0, 3, 0) + Next
			+ Drag(3, 0, 4, 0) + Next + Drag(3, 0, 4, 0) + Next + "look\n" + Drag(0, 0, 1, 0) + "look\ntap Undo\nwait 1\nlook\n"));
		Assert.Contains("finger [finger]", alps[0]);
		Assert.Contains("levelText \"Level 5\"", alps[1]);
		for (int i = 1; i <= 3; i++) {
			Assert.Contains("finger [finger]", alps[i]);
			Assert.Contains("HintMark [hint_mark] @" + (i == 2 ? "0" : "-5.7") + ",0.95", alps[i]);
		}

		// Alaska level 1: locked ice at (3,0); the first hint move crashes a run beside it, the second clears.
		var prefs = Prefs("data.packageTables", "{\"page\":2}", "data.alaska", "{\"locked\":false}", "data.alaska.1", Level(0));
		var looks = Looks(HostRun.Run("wait 3\n" + ToAlps + "tap Level1\nwait 3\nlook\ntap TapToPlay\nwait 1\nlook\n"
			+ Drag(2, 1, 1, 1) + "wait 1\nlook\n" + Drag(1, 0, 2, 0) + "wait 1\nlook\n", prefs));
		Assert.Contains("Locked ice is a blocker.", looks[0]);
		Assert.Contains("front [ice_front]", looks[0]);
		Assert.DoesNotContain("Locked ice is a blocker.", looks[1]);
		Assert.DoesNotContain("front [ice_front]", looks[2]);
		Assert.Contains("fingerText \"move 1/2\"", looks[2]);
		Assert.Equal(3, Count(looks[3], "[clear_star]"));
	}

	/// <summary>The swap of two blocks in a row that makes a run of three (no cell left empty).</summary>
	static int[] FindMatch(string look) {
		var grid = new Dictionary<(int, int), string>();
		foreach (Match m in Regex.Matches(look, @"Block \[(ice_\d+)\] @(-?[\d.]+),([\d.]+)"))
			grid[((int)Math.Round(float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) / 1.9f + 3),
				(int)Math.Round(float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture) / 1.9f - 0.5f))] = m.Groups[1].Value;
		Func<int, int, string> at = (x, y) => grid.TryGetValue((x, y), out var v) ? v : null;
		for (int y = 0; y < 8; y++)
		for (int x = 0; x < 6; x++) {
			var a = at(x, y); var b = at(x + 1, y);
			if (a == null || b == null || a == b) continue;
			grid[(x, y)] = b; grid[(x + 1, y)] = a;
			bool run = false;
			for (int cx = x; cx <= x + 1; cx++)
			for (int d = -2; d <= 0; d++) {
				var c = at(cx, y);
				run |= c == at(cx + d, y) && c == at(cx + d + 1, y) && c == at(cx + d + 2, y);
				run |= c == at(cx, y + d) && c == at(cx, y + d + 1) && c == at(cx, y + d + 2);
			}
			grid[(x, y)] = a; grid[(x + 1, y)] = b;
			if (run) return new[] { x, y, x + 1, y };
		}
		return null;
	}

	[Fact]
	public void ArcadeRowsRiseMatchesScoreAndGameOverKeepsTheBest() {
		// Two fresh starts deal the same rows: the first is read, the second played.
		var board = Looks(HostRun.Run(Start + "tap Arcade\nwait 3\nlook\n"))[0];
		Assert.Equal(21, Count(board, "Block [ice_0"));
		var m = FindMatch(board);
		Assert.NotNull(m);
		var looks = Looks(HostRun.Run(Start + "tap Arcade\nwait 3\n" + Drag(m[0], m[1], m[2], m[3]) + "look\nwait 5\nlook\nwait 45\nlook\n"
			+ "tap Menu\nwait 3\ntap Arcade\nwait 3\nlook\n"));
		var score = Regex.Match(looks[0], "pointText \"\\+(\\d+)\"").Groups[1].Value;
		Assert.NotEqual("", score);
		Assert.Contains("scoreText \"" + score + "\"", looks[0]);
		Assert.True(Count(looks[1], "Block [ice_0") > Count(looks[0], "Block [ice_0"));
		Assert.Contains("GameOverPopup", looks[2]);
		Assert.Contains("Score \"" + score + "\"", looks[2]);
		Assert.Contains("highScoreText \"" + score + "\"", looks[3]);
	}

	[Fact]
	public void SignedInClearReachingSeventyTwoStarsReportsTheAchievementOnce() {
		var records = new List<string> { "data.alps.1", Level(0) };
		for (int i = 2; i <= 24; i++) records.AddRange(new[] { "data.alps." + i, Level(3) });
		var output = HostRun.Run("wait 3\ntap Achieve\nwait 1\n" + ToAlps + "tap Level1\nwait 3\n" + Drag(5, 2, 6, 2)
			+ "wait 1\ntap Retry\nwait 2\n" + Drag(5, 2, 6, 2) + "wait 1\ntap Menu\nwait 2\n", Prefs(records.ToArray()));
		Assert.Contains("social: local user signed in", output);
		Assert.Equal(1, Count(output, "social: progress com.privelio.breaktheice.alps.72 100"));
	}
}

/// <summary>
/// The board's rules, in-process on a board with PuzzleCtrl and BTI. Rows are given bottom first:
/// '.' empty, '1'-'9' a colour, 'a'-'i' locked ice of colour 1-9.
/// </summary>
public class PuzzleRuleTests {
	PuzzleCtrl ctrl;
	List<string> events = new List<string>();

	public PuzzleRuleTests() {
		Engine.Reset();
		Layouts.Register();
		PuzzleCtrl.gameMode = 0;
		Engine.Load(() => {
			var go = new GameObject("Board");
			go.AddComponent<BTI>();
			ctrl = go.AddComponent<PuzzleCtrl>();
		});
		ctrl.onBeginSimulation += c => events.Add("begin " + c.moveCount);
		ctrl.onClear += (c, stars) => events.Add("clear " + stars);
		ctrl.onFail += (c, stars) => events.Add("fail " + stars);
	}

	Data.Level Load(params string[] rows) {
		var blocks = new byte[BTI.W * BTI.H];
		for (int y = 0; y < rows.Length; y++)
		for (int x = 0; x < rows[y].Length; x++) {
			char c = rows[y][x];
			blocks[x + y * BTI.W] = (byte)(c == '.' ? 0 : c >= 'a' ? c - 'a' + 1 + Block.ICE : c - '0');
		}
		// One hint: (2,0) with (3,0).
		var level = new Data.Level { blocks = blocks, hints = new[] { new byte[] { 2, 3 } }, key = "test.level" };
		ctrl.LoadStage(level);
		return level;
	}

	void Move(int x1, int y1, int x2, int y2, bool settle = true) {
		ctrl.OnMouseDown(Coordinate.PuzzleToWorld(new Point(x1, y1)));
		ctrl.OnMouseUp(Coordinate.PuzzleToWorld(new Point(x2, y2)));
		if (settle) Engine.Run(2);
	}

	string Row(int y) {
		var s = "";
		for (int x = 0; x < BTI.W; x++) {
			var b = Block.BOARD[x, y];
			s += b == null ? '.' : b.Value >= Block.ICE ? (char)('a' + b.Value - Block.ICE - 1) : (char)('0' + b.Value);
		}
		return s.TrimEnd('.');
	}

	[Fact]
	public void ABlockMovedOverAnEmptyCellFalls() {
		Load("1", ".2");
		Move(1, 1, 2, 1);
		Assert.Equal("1.2", Row(0));
		Assert.Equal("", Row(1));
	}

	[Fact]
	public void RunsOfThreeCrashInARowAndInAColumn() {
		Load("1121");
		Move(2, 0, 3, 0);
		Assert.Equal("...2", Row(0));

		Load("12", "1", "21");
		Move(0, 2, 1, 2);
		Assert.Equal(".2", Row(0));
		Assert.Equal(".2", Row(1));
		Assert.Equal("", Row(2));
	}

	[Fact]
	public void LockedIceStaysUnlocksBesideACrashAndThenChains() {
		Load(".1", "a");
		Move(0, 1, 1, 1);
		Assert.Empty(events);
		Move(1, 0, 2, 0);
		Assert.Equal("a", Row(1));

		// The 1s crash, the ice beside them unlocks, falls and makes a run of 2s: the board is clear.
		events.Clear();
		Load("11212", "..b");
		Move(2, 0, 3, 0);
		Assert.Equal(new[] { "begin 0", "clear 3" }, events);
		Assert.Equal(1, ctrl.hintIndex);
	}

	[Fact]
	public void NoSwapWhileTheBoardSimulates() {
		Load("1121", "3");
		Move(2, 0, 3, 0, false);
		Move(0, 1, 1, 1);
		Assert.Equal(new[] { "begin 0" }, events);
		Assert.Equal(1, ctrl.moveCount);
		Assert.Equal("3..2", Row(0));
	}

	[Theory]
	[InlineData(2, "clear 1")]
	[InlineData(4, "fail 0")]
	public void StarsAreLostPastTheHintsAndNoneLeftFails(int wasted, string result) {
		Load("11212", "..b");
		for (int i = 0; i < wasted; i++) Move(4 + i % 2, 0, 5 - i % 2, 0);
		if (wasted < 4) Move(2, 0, 3, 0);
		Assert.Equal(result, events.Last());
		Assert.Equal(wasted + (wasted < 4 ? 1 : 0), ctrl.moveCount);
	}
}
