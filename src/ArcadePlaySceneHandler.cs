/*
 * Runs the arcade play scene. On entry it starts a stage event, switches to the play music, routes
 * the static input events and the puzzle's score and game-over events into this handler and the
 * PuzzleCtrl, resets the score texts and background, loads the puzzle and places the dead line.
 * Score changes then update the texts, a fading "+points" label and a background chosen from the
 * score. Game over stores a higher score and opens a popup that either returns to the intro scene
 * or reloads in place. OnLeaveScene removes each of the six subscriptions OnEnterScene adds.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Diagnostics;

using Holoville.HOTween;

using Data;

public class ArcadePlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene {
		
	public tk2dSprite deadLine;
	public tk2dTextMesh pointText;
	public tk2dTextMesh scoreText;
	public tk2dTextMesh highScoreText;
	
	public PuzzleCtrl puzzleCtrl;

	/// <summary>
	/// Set when the stage event starts, so endStageEvent runs once per started stage even if
	/// OnLeaveScene is called again.
	/// </summary>
	private bool isStartDwatt = false;

	#region IHandlerBase implementation
	public void DoDataExchange() {
	}
	#endregion
	
	#region IGameScene implementation
	public void OnEnterScene(object param) {
		Scene.ShowOverlay("BackOverlay");

		isStartDwatt = true;
		DWATTHelper.startStageEvent("ArcadeMode_0");
		// The intro track is stopped, and the play track is started only if it is not already
		// playing, so re-entering the scene does not restart it.
		if(BMSoundHelper.EnableBGM) {
			if(BMSoundHelper.IsPlaying("intro_bgm"))
				BMSoundHelper.StopBGM();
			if(!BMSoundHelper.IsPlaying("play_bgm"))
				BMSoundHelper.PlayBGM("play_bgm");
		}

		InputManager.onMouseDown += puzzleCtrl.OnMouseDown;
		InputManager.onMousePress += puzzleCtrl.OnMousePress;
		InputManager.onMouseUp += puzzleCtrl.OnMouseUp;
		
		puzzleCtrl.onEndSimulation += OnMsgEndSimulation;
		puzzleCtrl.onScoreChange += this.OnScoreChanged;
		puzzleCtrl.onGameOver += this.OnGameOver;
		
		// Score text, high-score text and background are reset before the puzzle itself loads its
		// arcade data.
		LoadArcade();
		this.SetDeadLinePosition();

		Scene.SendMessage<BackOverlayHandler>("ShowBack");
	}

	/// <summary>
	/// Slides the puzzle 20 units to the right at its current height over 0.3 s. The music is
	/// stopped even when BGM is disabled, and the intro track is started only when it is enabled.
	/// </summary>
	void OnWillLeaveScene() {
		float tmpYpos = puzzleCtrl.transform.localPosition.y;
		Vector3 destPos = Vector3.right * 20f + (Vector3.up * tmpYpos);

		HOTween.To(puzzleCtrl.transform, 0.3F, new TweenParms().Prop("localPosition", destPos));

		BMSoundHelper.StopBGM();
		if(BMSoundHelper.EnableBGM)
			BMSoundHelper.PlayBGM("intro_bgm");
	}
	
	public void OnLeaveScene() {
		InputManager.onMouseDown -= puzzleCtrl.OnMouseDown;
		InputManager.onMousePress -= puzzleCtrl.OnMousePress;
		InputManager.onMouseUp -= puzzleCtrl.OnMouseUp;
		puzzleCtrl.onEndSimulation -= OnMsgEndSimulation;
		puzzleCtrl.onScoreChange -= this.OnScoreChanged;
		puzzleCtrl.onGameOver -= this.OnGameOver;

		// The flag is cleared first, so a second call does not report the stage end twice.
		if(isStartDwatt) {
			isStartDwatt = false;
			DWATTHelper.endStageEvent(false);
		}
	}
	#endregion
	
	void OnClickBack() {
		Scene.ChangeTo("IntroScene");
	}
	
	void OnEscape() {
		Scene.ChangeTo("IntroScene");
	}
	
	void OnMsgEndSimulation(PuzzleCtrl puzzleCtrl) {

	}	
	
	void OnScoreChanged(int point) {
		// The "#,###" pattern groups thousands, so 12345 shows as "12,345"; a score of 0 gives an
		// empty string under this pattern.
		this.scoreText.text = string.Format("{0:#,###}", this.puzzleCtrl.Score);
		this.scoreText.Commit();
		
		this.pointText.text = string.Format("+{0}", point);
		this.pointText.Commit();

		// Tweens a value from 1 to 0 over 0.5 s and passes it to OnUpdatePoint each update, so the
		// label fades out as it grows.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1F, "to", 0F, "easetype", "linear"
		                                       , "time", 0.5F, "onupdate", "OnUpdatePoint"));

		// The background follows the score only once the score is positive.
		if(this.puzzleCtrl.Score > 0)
			ChangeBackGround(this.puzzleCtrl.Score);
	}
	
	void OnUpdatePoint(float alpha) {
		this.pointText.color = new Color(1, 1, 1, alpha);
		// Scale is the complement of alpha: at alpha 0.25 the label is 75% of full size and 25%
		// opaque.
		this.pointText.gameObject.transform.localScale = Vector3.one * (1 - alpha);
		this.pointText.Commit();
	}

	void LoadArcade(bool doneSlide = false) {
		// Completes any tween still running on the puzzle, such as the leave slide, so the
		// position read next is its final value.
		HOTween.Complete(puzzleCtrl.transform);

		// Without doneSlide, the puzzle is snapped to x 0 and z 0 at its current height. Retry
		// from the game-over popup uses this default path.
		if(!doneSlide) {
			float tmpYpos = puzzleCtrl.transform.localPosition.y;
			puzzleCtrl.transform.localPosition = Vector3.up * tmpYpos;
			HOTween.To(puzzleCtrl.transform, 0.3F, new TweenParms().Prop("localPosition", Vector3.up * tmpYpos));
		}

		this.scoreText.text = "0";
		this.scoreText.Commit();
		
		this.highScoreText.text = string.Format("{0:#,###}", DataContainer<Root>.Data.gameData.record.highScore);
		this.highScoreText.Commit();

		SingletonMonoBehaviour<BGHandler>.Instance.ChangeDefaultBG();
		this.puzzleCtrl.LoadArcade();
	}
	
	void ChangeBackGround(int score) {
		// Each 2000 points moves to the next package background, clamped to the last one: with 5
		// packages, 4500 gives index 2, and 12000 gives 6, which is clamped to 4.
		int curLevel = score / 2000;
		if(curLevel >= DataContainer<Root>.Data.packageTables.packages.Length)
			curLevel = DataContainer<Root>.Data.packageTables.packages.Length - 1;

		SingletonMonoBehaviour<BGHandler>.Instance.ChangeBG(DataContainer<Root>.Data.packageTables.packages[curLevel]);
	}

	void OnGameOver() {
		// Only a strictly higher score is stored and saved; a tie leaves the record untouched.
		if(this.puzzleCtrl.Score > DataContainer<Root>.Data.gameData.record.highScore) {
			DataContainer<Root>.Data.gameData.record.highScore = this.puzzleCtrl.Score;
			DataContainer<Root>.Data.gameData.SaveContext();
		}

		Scene.ShowPopup("GameOverPopup", this.puzzleCtrl.Score, delegate(object param) {
			// The popup's result arrives boxed; values other than BACK and RETRY do nothing. RETRY
			// reloads without a scene change, so the subscriptions from OnEnterScene stay in
			// place.
			CLEAR_POPUP_RESULT result = (CLEAR_POPUP_RESULT)param;
			switch(result) {
			case CLEAR_POPUP_RESULT.BACK:
				Scene.ChangeTo("IntroScene");
				break;
			case CLEAR_POPUP_RESULT.RETRY:
				this.LoadArcade();
				break;
			}
		});
	}
	
	void SetDeadLinePosition() {
		// The dead line sits 15.3 units above the puzzle's local y and keeps its own x and z.
		float deadLineY = this.puzzleCtrl.transform.localPosition.y + 15.3f;
		this.deadLine.transform.localPosition = new Vector3(this.deadLine.transform.localPosition.x, deadLineY, this.deadLine.transform.localPosition.z);
	}
}
