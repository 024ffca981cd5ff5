using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Data;

/// <summary>
/// The board of both play scenes (with BTI on the same object). A drag swaps two horizontally
/// adjacent cells; then blocks fall, runs of three or more crash and locked ice beside a crash
/// unlocks, until nothing changes. Classic counts moves against the level's hints; arcade raises
/// a new row at a steady pace and scores the crashes.
/// </summary>
public class PuzzleCtrl : MonoBehaviour {

	/// <summary>
	/// 0 classic, 1 arcade; the intro menu sets it.
	/// </summary>
	public static int gameMode;

	public event Callback<PuzzleCtrl, int> onClear;
	public event Callback<PuzzleCtrl, int> onFail;
	public event Callback<PuzzleCtrl> onBeginSimulation;
	public event Callback<PuzzleCtrl> onEndSimulation;
	public event Callback<int> onScoreChange;
	public event Callback onGameOver;

	/// <summary>
	/// Two marks laid on the cells of the hinted move while ShowHint is on.
	/// </summary>
	public GameObject[] hintMarks = new GameObject[0];

	public float swapTime = 0.15f;
	public float fallTime = 0.2f;
	public float crashTime = 0.3f;

	// arcade
	public float riseTime = 5f;
	public int startRows = 3;
	public int colorCount = 5;
	public int pointPerBlock = 10;

	public int moveCount { get; private set; }
	public int hintIndex { get; private set; }
	public int Score { get; private set; }

	bool showHint;
	public bool ShowHint {
		get { return showHint; }
		set {
			showHint = value;
			if(showHint && level != null && !level.record.hint) {
				level.record.hint = true;
				level.SaveContext();
			}
			RefreshHint();
		}
	}

	BTI bti;
	Level level;
	bool simulating;
	bool stopped;
	bool dragging;
	Point dragFrom;
	float riseTimer;

	void Awake() {
		bti = GetComponent<BTI>();
	}

	public void LoadStage(Level _level) {
		Restart();
		level = _level;
		bti.LoadFromByte(level.blocks);
		RefreshHint();
	}

	/// <summary>
	/// Full bottom rows with no run of three in a row or a column.
	/// </summary>
	public void LoadArcade() {
		Restart();
		level = null;
		Score = 0;
		bti.LoadFromByte(new byte[BTI.W * BTI.H]);
		for(int y = 0; y < startRows; ++y)
		for(int x = 0; x < BTI.W; ++x)
			NewBlock(x, y, RandomColor(Val(x-1, y), Val(x-2, y), Val(x, y-1), Val(x, y-2)));
		RefreshHint();
	}

	void Restart() {
		StopAllCoroutines();
		foreach(Block blk in Block.BOARD) {
			if(blk != null) HOTween.Kill(blk.transform);
		}
		simulating = stopped = dragging = false;
		moveCount = 0;
		hintIndex = 0;
		riseTimer = 0;
	}

	// input: world points

	public void OnMouseDown(Vector3 pos) {
		dragFrom = Coordinate.WorldToPuzzle(pos - transform.position);
		dragging = !stopped && !simulating && Coordinate.Contains(dragFrom);
	}

	public void OnMousePress(Vector3 pos) {
		Drag(pos);
	}

	public void OnMouseUp(Vector3 pos) {
		Drag(pos);
		dragging = false;
	}

	void Drag(Vector3 pos) {
		if(!dragging) return;
		float dx = (pos - transform.position).x - Coordinate.PuzzleToWorld(dragFrom).x;
		if(Mathf.Abs(dx) < Block.HS) return;
		dragging = false;
		Move(dragFrom, new Point(dragFrom.x + (dx > 0 ? 1 : -1), dragFrom.y));
	}

	void Move(Point a, Point b) {
		if(stopped || simulating || !Coordinate.Contains(b)) return;
		Block ba = Block.Get(a.x, a.y);
		Block bb = Block.Get(b.x, b.y);
		if(ba == null && bb == null) return;
		if(IsIce(ba) || IsIce(bb)) return;
		StartCoroutine(Simulate(a, b, ba, bb));
	}

	IEnumerator Simulate(Point a, Point b, Block ba, Block bb) {
		simulating = true;
		// The hint step is taken before onBeginSimulation: the tutorial reads it there.
		if(gameMode == 0 && level.CheckHint(hintIndex, a, b)) hintIndex++;
		RefreshHint();
		if(onBeginSimulation != null) onBeginSimulation(this);

		if(ba != null) ba.MoveTo(b.x, b.y, swapTime);
		if(bb != null) bb.MoveTo(a.x, a.y, swapTime);
		yield return Wait(swapTime);
		yield return Settle();

		moveCount++;
		simulating = false;
		RefreshHint();
		if(onEndSimulation != null) onEndSimulation(this);

		if(gameMode != 0) yield break;
		int stars = 3 + level.hints.Length - moveCount;
		if(IsEmpty()) {
			stopped = true;
			if(onClear != null) onClear(this, Mathf.Min(3, stars));
		} else if(stars <= 0) {
			stopped = true;
			if(onFail != null) onFail(this, 0);
		}
	}

	IEnumerator Settle() {
		int chain = 0;
		while(true) {
			if(Fall()) {
				yield return Wait(fallTime);
				continue;
			}
			List<Point> runs = FindRuns();
			if(runs.Count == 0) yield break;
			Crash(runs, ++chain);
			yield return Wait(crashTime);
		}
	}

	bool Fall() {
		bool moved = false;
		for(int x = 0; x < BTI.W; ++x)
		for(int y = 1; y < BTI.H; ++y) {
			Block blk = Block.BOARD[x, y];
			if(blk == null || IsIce(blk)) continue;
			int ny = y;
			while(ny > 0 && Block.BOARD[x, ny-1] == null) --ny;
			if(ny == y) continue;
			blk.MoveTo(x, ny, fallTime);
			moved = true;
		}
		return moved;
	}

	List<Point> FindRuns() {
		List<Point> found = new List<Point>();
		for(int y = 0; y < BTI.H; ++y)
		for(int x = 0; x < BTI.W; ++x) {
			AddRun(found, x, y, 1, 0);
			AddRun(found, x, y, 0, 1);
		}
		return found;
	}

	void AddRun(List<Point> found, int x, int y, int dx, int dy) {
		int v = ColorAt(x, y);
		if(v == 0 || ColorAt(x-dx, y-dy) == v) return;
		int n = 1;
		while(ColorAt(x + n*dx, y + n*dy) == v) ++n;
		if(n < 3) return;
		for(int i = 0; i < n; ++i) {
			Point p = new Point(x + i*dx, y + i*dy);
			if(!found.Contains(p)) found.Add(p);
		}
	}

	void Crash(List<Point> runs, int chain) {
		foreach(Point p in runs) {
			Block blk = Block.BOARD[p.x, p.y];
			BlockCrash fx = BMPool.GetItem<BlockCrash>("BlockCrash", transform);
			fx.transform.localPosition = CellPos(p);
			fx.Play(blk.Value - 1);
			BMPool.Abandon(blk.gameObject);
			Block.BOARD[p.x, p.y] = null;
		}
		foreach(Point p in runs) {
			Unlock(p.x - 1, p.y);
			Unlock(p.x + 1, p.y);
			Unlock(p.x, p.y - 1);
			Unlock(p.x, p.y + 1);
		}
		if(gameMode != 1) return;
		int points = runs.Count * pointPerBlock * chain;
		Score += points;
		if(onScoreChange != null) onScoreChange(points);
	}

	void Unlock(int x, int y) {
		Block blk = Block.Get(x, y);
		if(!IsIce(blk)) return;
		blk.Value -= Block.ICE;
		ParticlePlayer fx = BMPool.GetItem<ParticlePlayer>("IceCrash", transform);
		fx.transform.localPosition = CellPos(new Point(x, y));
	}

	// arcade: a new row rises from the bottom

	void Update() {
		if(gameMode != 1 || stopped || simulating || dragging) return;
		riseTimer += Time.deltaTime;
		if(riseTimer < riseTime) return;
		riseTimer = 0;
		StartCoroutine(Rise());
	}

	IEnumerator Rise() {
		for(int x = 0; x < BTI.W; ++x) {
			if(Block.BOARD[x, BTI.H-1] != null) {
				stopped = true;
				if(onGameOver != null) onGameOver();
				yield break;
			}
		}
		simulating = true;
		for(int y = BTI.H - 2; y >= 0; --y)
		for(int x = 0; x < BTI.W; ++x) {
			if(Block.BOARD[x, y] != null) Block.BOARD[x, y].MoveTo(x, y + 1, swapTime);
		}
		for(int x = 0; x < BTI.W; ++x)
			NewBlock(x, 0, RandomColor(Val(x-1, 0), Val(x-2, 0), Val(x, 1), Val(x, 2)));
		yield return Wait(swapTime);
		yield return Settle();
		simulating = false;
	}

	void NewBlock(int x, int y, int v) {
		BMPool.GetItem<Block>("Block", transform).Init(x, y, v);
	}

	/// <summary>
	/// A colour that makes no run of three with the two cells on one side (l1, l2) or the other
	/// (u1, u2).
	/// </summary>
	int RandomColor(int l1, int l2, int u1, int u2) {
		int c;
		do {
			c = Random.Range(1, colorCount + 1);
		} while((c == l1 && c == l2) || (c == u1 && c == u2));
		return c;
	}

	// board

	/// <summary>
	/// A step's wait runs a little past its tweens, so each step starts from settled positions.
	/// </summary>
	static WaitForSeconds Wait(float t) {
		return new WaitForSeconds(t + 0.05f);
	}

	void RefreshHint() {
		bool on = showHint && !simulating && level != null && hintIndex < level.hints.Length;
		for(int i = 0; i < hintMarks.Length; ++i) {
			hintMarks[i].SetActive(on);
			if(on) hintMarks[i].transform.localPosition = CellPos(Coordinate.IndexToPuzzle(level.hints[hintIndex][i]));
		}
	}

	static Vector3 CellPos(Point p) {
		Vector3 pos = Coordinate.PuzzleToWorld(p);
		pos.z = -2;
		return pos;
	}

	static bool IsIce(Block blk) {
		return blk != null && blk.Value >= Block.ICE;
	}

	static int Val(int x, int y) {
		Block blk = Block.Get(x, y);
		return blk == null ? 0 : blk.Value;
	}

	/// <summary>
	/// The colour that matches: 0 for an empty cell, a cell off the board or locked ice.
	/// </summary>
	static int ColorAt(int x, int y) {
		int v = Val(x, y);
		return v >= Block.ICE ? 0 : v;
	}

	static bool IsEmpty() {
		foreach(Block blk in Block.BOARD) {
			if(blk != null) return false;
		}
		return true;
	}
}
