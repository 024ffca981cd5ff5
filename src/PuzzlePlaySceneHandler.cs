/*
 * Runs the puzzle play scene: on entry it takes the levels-per-page count from the scene
 * parameter, hooks input, puzzle and wallet events, and loads the current level with a slide-in.
 * The level, move and hint labels and the three stars follow play through the puzzle controller's
 * simulation events. Clear and fail arrive as events and are handled after a short delay through
 * popups, whose choice leads to a retry, the next level or leaving. A stage analytics event is
 * opened in LoadLevel and closed on clear, fail or leave, guarded by isStartDwatt. Every exit goes
 * through Back, which removes what RegisterCallback added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;
using PriveLio.Extension;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PuzzlePlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	public tk2dTextMesh levelText;
	public tk2dTextMesh fingerText;
	public TopUIEffect[] effects;

	public PuzzleCtrl puzzleCtrl;
	public GameObject moveCount;

	// hint
	public tk2dTextMesh hintCount;

	public TutorialHandler tutorial;
	public GameObject[] stars;

	// local
	int levelCountPerPage;
	/// <summary>
	/// True while a stage analytics event is open, so each start is matched by exactly one end.
	/// </summary>
	bool isStartDwatt;
	int undoCnt;
	Sequence hintSeq;
	
	// public
	public void DoDataExchange ()
	{
	}

	public void OnEnterScene (object param)
	{
		Scene.SendMessage<SettingOverlayHandler>("HideSettingMenu");
		
		if(BMSoundHelper.EnableBGM){
			if(BMSoundHelper.IsPlaying("intro_bgm"))
			{
				BMSoundHelper.StopBGM();
			}
						
			if(!BMSoundHelper.IsPlaying("play_bgm"))
			{
				BMSoundHelper.PlayBGM("play_bgm");
			}
		}
		
		// The parameter must be a boxed int, the levels per page passed by StageSceneHandler;
		// LoadLevel divides by it.
		levelCountPerPage = (int)param;
		isStartDwatt = false;

		// effects[0] is left out here; OnMsgEndSimulation drops it depending on whether a move has
		// been counted.
		foreach (TopUIEffect effect in effects)
		{
			if (effect == effects[0]) continue;
			
			effect.Drop(false);
		}
		RegisterCallback ();

		hintCount.text = "x" + Wallet.GetItemCount("Hint").ToString();
		puzzleCtrl.ShowHint = false;
		undoCnt = 0;

		LoadLevel ();

		StartCoroutine(AniMoveCount());
	}

	void OnWillLeaveScene ()
	{
		foreach (TopUIEffect effect in effects)
		{
			effect.Drop(true);
		}

		// Slides the board out to x = 20 at its current height, mirroring the slide-in from x = 10
		// in LoadLevel.
		float y = puzzleCtrl.transform.localPosition.y;
		Vector3 finalPos = Vector3.right * 20 + Vector3.up * y;
		HOTween.To (puzzleCtrl.transform, 0.3f, new TweenParms ().Prop ("localPosition", finalPos));

		BMSoundHelper.StopBGM();
		
		if(BMSoundHelper.EnableBGM){
			BMSoundHelper.PlayBGM("intro_bgm");
		}
	}

	public void OnLeaveScene ()
	{
		Scene.SendMessage<SettingOverlayHandler>("ShowSettingMenu");
		if (isStartDwatt) {
			isStartDwatt = false;
			DWATTHelper.endStageEvent(false);
		}
	}

	void OnEscape ()
	{
		Back (true);
	}

	void RegisterCallback ()
	{
		InputManager.onMouseDown += puzzleCtrl.OnMouseDown;
		InputManager.onMousePress += puzzleCtrl.OnMousePress;
		InputManager.onMouseUp += puzzleCtrl.OnMouseUp;
		
		puzzleCtrl.onClear += OnMsgClear;
		puzzleCtrl.onFail += OnMsgFail;
		puzzleCtrl.onBeginSimulation += OnMsgBeginSimulation;
		puzzleCtrl.onEndSimulation += OnMsgEndSimulation;

		Wallet.itemChangedCallback += OnChangeItem;

		tutorial.Register(puzzleCtrl);
	}
	
	void UnRegisterCallback ()
	{
		InputManager.onMouseDown -= puzzleCtrl.OnMouseDown;
		InputManager.onMousePress -= puzzleCtrl.OnMousePress;
		InputManager.onMouseUp -= puzzleCtrl.OnMouseUp;
		
		puzzleCtrl.onClear -= OnMsgClear;
		puzzleCtrl.onFail -= OnMsgFail;
		puzzleCtrl.onBeginSimulation -= OnMsgBeginSimulation;
		puzzleCtrl.onEndSimulation -= OnMsgEndSimulation;

		Wallet.itemChangedCallback -= OnChangeItem;

		tutorial.UnRegister(puzzleCtrl);
	}
	
	void LoadLevel (bool doneSlide = false) {
		
		// Stars may have been faded during the last attempt; resetting color, renderer and active
		// state shows all three again.
		foreach( GameObject star in stars )
		{
			star.GetComponent<tk2dSprite>().color = Color.white;
			star.renderer.enabled = true;
			star.SetActive(true);
		}

		Data.Level level = DataContainer<Data.Root>.Data.currentLevel;
		// Saves the page holding this level, e.g. level index 17 with 15 per page gives page 1, so
		// the stage list reopens there.
		DataContainer<Data.Root>.Data.currentPackage.record.page = level.num / levelCountPerPage;
		
		puzzleCtrl.LoadStage (level);
		
		if (!doneSlide || !isStartDwatt) {
			// A slide-in load starts a stage event; undo and hint reloads pass doneSlide and stay
			// within the running event, or start one when the last has ended (a retry after a fail).
			this.isStartDwatt = true;
			DWATTHelper.startStageEvent(string.Format("{0}_{1}", DataContainer<Data.Root>.Data.currentPackage.name, DataContainer<Data.Root>.Data.currentLevel.num+1));
		}
		
		levelText.text = "Level " + (level.num + 1);
		fingerText.text = string.Format ("move {0}/{1}", puzzleCtrl.moveCount, level.hints.Length);
		
		HOTween.Complete (puzzleCtrl.transform);
		if (!doneSlide) {
			float y = puzzleCtrl.transform.localPosition.y;
			// Starts the board at x = 10 and tweens it to x = 0 over 0.3 s; undo and hint reloads
			// skip this and leave it in place.
			puzzleCtrl.transform.localPosition = Vector3.right * 10 + Vector3.up * y;
			HOTween.To (puzzleCtrl.transform, 0.3f, new TweenParms ().Prop ("localPosition", Vector3.up * y));

		}

		tutorial.Activate ();
	}

	void OnClickBack() {
		Back (true);
	}

	void OnClickUndo (tk2dUIItem item) 
	{
		DWATTHelper.logEvent("Undo", DataContainer<Data.Root>.Data.currentPackage.name, (DataContainer<Data.Root>.Data.currentLevel.num+1).ToString() ); 
		ReloadLevel (true); 

		undoCnt++;

		// Every third undo draws attention to the hint button with three loops of a shake followed
		// by a 1.5 s pause.
		if(undoCnt == 3)
		{
			GameObject go = hintCount.transform.parent.gameObject;
			
			BMSoundHelper.Play("use_hint");
			hintSeq = new Sequence(new SequenceParms().Loops (3));
			hintSeq.InsertCallback(0, (p) =>
			                       {
				go.ShakeRot (1f, 30);
			});
			hintSeq.AppendInterval(1.5f);
			hintSeq.Play ();

			undoCnt = 0;
		}
	}

	void OnClickHint (tk2dUIItem item) 
	{
		if (hintSeq != null && !hintSeq.isComplete) {
			hintSeq.Complete();
			hintSeq = null;
		}

		// A hint already showing is not charged again.
		if (puzzleCtrl.ShowHint) {
			return;
		}
		if (Wallet.GetItemCount ("Hint") > 0) {
			BMSoundHelper.Play("use_hint");
			Wallet.Use ("Hint", 1);
			Wallet.Save ();
			puzzleCtrl.ShowHint = true;
			ReloadLevel (true);
		} else {
			Scene.ShowPopup ( "HintPopup", false, param => {
			});
		}
	}

	void OnMsgBeginSimulation(PuzzleCtrl puzzleCtrl)
	{
		int maxHint = DataContainer<Data.Root>.Data.currentLevel.hints.Length;
		int currMove = puzzleCtrl.moveCount+1;
		// Stars left once this move runs: one is lost per move beyond the hint count, e.g. 2 hints
		// and move 4 give 3 + 2 - 4 = 1, so stars 2 and 3 fade; the cap keeps it at 3 for shorter
		// solutions.
		int star = Mathf.Min(3, 3 + maxHint - currMove);

		fingerText.text = string.Format ("move {0}/{1}", currMove, maxHint);

		for (int i = 0; i < 3; i++) {
			if(i+1 > star && stars[i].activeSelf)
			{
				BMSoundHelper.Play("try_again");
				stars[i].FadeOut(0.3f, true);
			}
		}
	}

	void OnMsgEndSimulation(PuzzleCtrl puzzleCtrl)
	{
		// The first top effect gets Drop(true) only while no move has been counted.
		effects [0].Drop (puzzleCtrl.moveCount == 0);

		// Alps level index 4 has a two-step finger tutorial; activating again after each run lets
		// the second step appear.
		if(DataContainer<Data.Root>.Data.currentPackage.name == "Alps" && DataContainer<Data.Root>.Data.currentLevel.num == 4)
			tutorial.Activate ();
	}

	void OnMsgClear (PuzzleCtrl puzzleCtrl, int achievement) 
	{
		StartCoroutine (ProcessClear (puzzleCtrl, achievement));
	}

	void OnMsgFail (PuzzleCtrl puzzleCtrl,  int achievement) 
	{
		StartCoroutine (ProcessFail (puzzleCtrl, achievement));
	}

	IEnumerator ProcessClear( PuzzleCtrl puzzleCtrl, int achievement )
	{
		yield return new WaitForSeconds(0.2f);
		if(isStartDwatt) {
			isStartDwatt = false;
			DWATTHelper.endStageEvent(true);
		}

		Data.Level level = DataContainer<Data.Root>.Data.currentLevel;
		Data.Level nextLevel = DataContainer<Data.Root>.Data.nextLevel;

		Scene.ShowPopup ("ClearPopup", achievement, param => {

			// Progress is written only when the star count improves, and the package total is
			// saved only if it changed.
			if(level.record.best < achievement)
			{
				level.record.best = achievement;
				level.SaveContext();

				int totalScore = Data.LevelTablesExtentions.GetTotalScore(DataContainer<Data.Root>.Data.currentPackage.levelTables);
				if(totalScore != DataContainer<Data.Root>.Data.currentPackage.record.score)
				{
					DataContainer<Data.Root>.Data.currentPackage.record.score = totalScore;
					DataContainer<Data.Root>.Data.currentPackage.SaveContext();
				}
			}

			if( nextLevel != null && nextLevel.record.locked )
			{
				nextLevel.record.locked = false;
				nextLevel.SaveContext();
			}

			ProcessAchievement( DataContainer<Data.Root>.Data.currentPackage );

			CLEAR_POPUP_RESULT result = (CLEAR_POPUP_RESULT)(int)param;
			switch(result)
			{
			case CLEAR_POPUP_RESULT.BACK :
				Back (true);
				break;
			case CLEAR_POPUP_RESULT.RETRY :
				ReloadLevel ();
				StartCoroutine(AniMoveCount());	
				break;
			case CLEAR_POPUP_RESULT.NEXT :
				// A three-star clear without a recorded hint goes through the review prompt,
				// except in the first package's first 15 levels (num is zero-based).
				if( achievement == 3 && !DataContainer<Data.Root>.Data.currentLevel.record.hint )
				{
					if(DataContainer<Data.Root>.Data.currentPackage.num == 0 && level.num < 15)
					{
						if (NextLevel () == false) {
							Back (false);
						}
						StartCoroutine(AniMoveCount());	
					}
					else
					{
						ShowReviewPopup();
					}
				}
				else
				{
					if (NextLevel () == false) {
						Back (false);
					}
					StartCoroutine(AniMoveCount());	
				}
				break;
			}
		});
	}

	IEnumerator ProcessFail( PuzzleCtrl puzzleCtrl, int achievement )
	{
		yield return new WaitForSeconds(0.2f);
		if(isStartDwatt) {
			isStartDwatt = false;
			DWATTHelper.endStageEvent(false);
		}

		Scene.ShowPopup ("FailPopup", null, param => {

			CLEAR_POPUP_RESULT result = (CLEAR_POPUP_RESULT)(int)param;
			switch(result)
			{
			case CLEAR_POPUP_RESULT.BACK :
				Back (true);
				break;
			case CLEAR_POPUP_RESULT.RETRY :
				// Retry reuses the undo path, so it is logged as an undo and counts toward the
				// hint shake; LoadLevel reopens the closed stage event.
				OnClickUndo(null);
				StartCoroutine(AniMoveCount());	
				break;
			}
		});
	}

	bool NextLevel() 
	{
		Data.Level nextLevel = DataContainer<Data.Root>.Data.nextLevel;
		if (nextLevel == null) {
			return false;
		} else {
			DataContainer<Data.Root>.Data.currentLevel = nextLevel;
			puzzleCtrl.ShowHint = false;
			undoCnt = 0;
			ReloadLevel();
			return true;
		}
	}

	void ReloadLevel(bool doneSlide = false) {
		LoadLevel (doneSlide);
	}

	public void OnChangeItem(InventoryItem item, int count)
	{
		hintCount.text = "x" + Wallet.GetItemCount("Hint").ToString();
	}

	public static void ProcessAchievement( Data.Package package ) 
	{
		if (!Social.localUser.authenticated) {
			return;
		}

		// Each level gives up to three stars and a reward is reported every 72; e.g. 48 levels
		// give 144 stars, so page 1 needs 72 and page 2 needs 144.
		int totalAchievementCount = package.levelCount * 3;
		int currAchievementCount = Data.PackageExtentions.GetAchievementCount (package);
		int maxAchievementCount = 72;
		int maxPage = totalAchievementCount / maxAchievementCount;
		for ( int page = 1; page <= maxPage; page++ ) {
			
			// Thresholds rise with page, so the first unreached one ends the loop.
			if( currAchievementCount < maxAchievementCount * page ) {
				break;
			}
			// - 이미 완료된 page 일 경우 
			if( (package.record.achievement & (1<<(page-1))) != 0) {
				continue;
			}
			string achievementID = string.Format ("com.privelio.breaktheice.{0}.{1}", package.name.ToLower(), maxAchievementCount * page);
			ReportProgress (package, 1 << (page-1), achievementID);
		}
	}

	public static void ReportProgress( Data.Package package, int bit, string achievementID ) 
	{
		// The page bit is saved only on a successful report, so a failed one is tried again on the
		// next clear.
		Social.ReportProgress (achievementID, 100.0f, success => {
			if(success)
			{
				package.record.achievement |= bit;
				package.SaveContext();
			}
		});
	}

	void Back( bool isBack )
	{
		// The input and wallet events are static, so they are removed before any scene change to
		// stop calls into this scene.
		UnRegisterCallback();

		if (isBack) {
			Scene.ChangeTo ("StageScene");
		}
		else 
		{
			Data.PackageTables packageTables = DataContainer<Data.Root>.Data.currentPackageTables;

			// When the package has no more levels, the package list moves one page on, never past
			// its last page.
			if( packageTables.record.page < packageTables.packages.Length - 1 )
			{
				packageTables.record.page++;
				packageTables.SaveContext();
			}

			Scene.ChangeTo ("PackageScene");
		}
	}

	void ShowReviewPopup()
	{
		string lastShowDateTime = DataContainer<Data.Root>.Data.options.record.showReviewPopupDate;
		
		if( DataContainer<Data.Root>.Data.options.record.isWriteReview ) {
			if (NextLevel () == false) {
				Back (false);
			}
			StartCoroutine(AniMoveCount());
		}
		else if( lastShowDateTime == "none" )
		{
			Scene.ShowPopup ("ReviewPopup", null, close => {
				if (NextLevel () == false) {
					Back (false);
				}
				StartCoroutine(AniMoveCount());
			});
		}
		else
		{
			System.DateTime convertDateTime = new System.DateTime();
			System.DateTime nowDateTime = System.DateTime.Now;
			System.TimeSpan timeSpan;
			// A stored date that fails to parse counts as exactly one day old, so the prompt is
			// shown.
			if(System.DateTime.TryParse(lastShowDateTime, out convertDateTime) == true)
			{
				timeSpan = nowDateTime - convertDateTime;
			}
			else
			{
				System.DateTime yesterDayTime = nowDateTime.AddDays(-1);
				timeSpan = nowDateTime -  yesterDayTime;
			}
			
			// Only whole days count: 23 hours since the last prompt gives 0 and skips it.
			if(timeSpan.Days >= 1 )
			{
				Scene.ShowPopup ("ReviewPopup", null, close => {
				
					if (NextLevel () == false) {
						Back (false);
					}
					StartCoroutine(AniMoveCount());
				});
			}
			else
			{
				if (NextLevel () == false) {
					Back (false);
				}
				StartCoroutine(AniMoveCount());
			}
		}
		
	}
	
	IEnumerator AniMoveCount()
	{
		HOTween.Kill(moveCount.transform);

		moveCount.SetActive(false);
		moveCount.transform.localPosition = new Vector3(0, -4.84f, -3);
		moveCount.transform.localScale = Vector3.zero;
		
		yield return new WaitForSeconds(0.2f);
		
		moveCount.SetActive(true);
		
		Sequence moveCountSeq = new Sequence (new SequenceParms ());
		
		Vector3 targetPos =  new Vector3(0, -2.7f, -3);
		Vector3 targetScale = Vector3.one * 0.8f;
		// Grows from scale 0 to 1.5 in 0.5 s, holds until 1.0 s, then shrinks to 0.8 while rising
		// from y = -4.84 to -2.7 over 0.5 s.
		moveCountSeq.Append (HOTween.To (moveCount.transform, 0.5f, new TweenParms ().Prop ("localScale",  Vector3.one * 1.5f)));
		moveCountSeq.Insert (1.0f, HOTween.To (moveCount.transform, 0.5f, new TweenParms ().Prop ("localScale",  targetScale)));
		moveCountSeq.Insert (1.0f, HOTween.To (moveCount.transform, 0.5f, new TweenParms ().Prop ("localPosition",  targetPos )));
		
		moveCountSeq.Play ();
	
	}
}
