/*
 * Drives in-level tutorials: after a level is laid out, Activate picks one by package name and
 * level number, either a looping finger that traces a hint move or a text panel with a mask over
 * one board cell. Register must come before Activate, since it stores the puzzle controller the
 * steps read; that controller's begin-simulation event ends a running finger loop through
 * DeActivate. tutorialCount tracks which step of the two-step Alps level is due.
 */
using UnityEngine;
using Holoville.HOTween;
using PriveLio;
using PriveLio.Diagnostics;

public class TutorialHandler : MonoBehaviour {

	public GameObject finger;

	public GameObject Form;
	public GameObject mask;
	public GameObject tapToPlay;
	public tk2dTextMesh text;
	public GameObject curtain;

	PuzzleCtrl puzzleCtrl;
	Sequence seq;
	/// <summary>
	/// 0 shows the first finger move of Alps level index 4, 1 the second.
	/// </summary>
	int tutorialCount;

	public void Register ( PuzzleCtrl _puzzleCtrl ) 
	{
		puzzleCtrl = _puzzleCtrl;
		puzzleCtrl.onBeginSimulation += OnMsgBeginSimulation;
	}

	public void UnRegister( PuzzleCtrl puzzleCtrl )
	{
		DeActivate ();
		puzzleCtrl.onBeginSimulation -= OnMsgBeginSimulation;
		puzzleCtrl = null;
	}

	public bool Activate() 
	{
		Debugger.Assert (puzzleCtrl != null );

		Data.Package package = DataContainer<Data.Root>.Data.currentPackage;
		Data.Level level = DataContainer<Data.Root>.Data.currentLevel;

		// The tutorial step starts again whenever a level is laid out (first entry, Next, Retry,
		// Undo); it moves forward only in DeActivate.
		if( puzzleCtrl.moveCount == 0 ) tutorialCount = 0;

		if( package.name == "Alps" && (level.num == 0 || level.num == 1) )
		{
			ShowFinger(level);
			return true;
		}

		if( package.name == "Alps" && level.num == 4 )
		{
			if( tutorialCount == 0 ) {
				ShowFinger(level);
			}else if(tutorialCount == 1) {
				ShowFingerNext(level);
			}
			return true;
		}

		if( package.name == "Himalayas" && level.num == 0 )
		{
			ShowText(level, new Point(3, 1) , "Snowing ice is a blocker.\n" +
			         "It can't be moved, it can only be removed by making a match adjacent to it.");
			return true;
		}

		if( package.name == "Alaska" && level.num == 0 )
		{
			ShowText(level, new Point(3, 0) , "Locked ice is a blocker.\n"+
			         "It can't be moved, it can only be unlocked by making a match adjacent to it.");
			return true;
		}

		// No tutorial for this level: the finger is hidden and false returned.
		finger.SetActive (false);
		return false;
	}

	void DeActivate()
	{
		Form.SetActive (false);
		mask.SetActive (false);

		// Step bookkeeping runs only when a finger loop was still running: with the hint index at
		// 1 the next step is due, otherwise a pending second step falls back to the first.
		if (seq != null && !seq.isComplete) {
			seq.Kill();
			seq = null;
		
			finger.SetActive (false);
			puzzleCtrl.ShowHint = false;

			if(puzzleCtrl.hintIndex == 1)
			{
				tutorialCount++;
			}
			else
			{
				if(tutorialCount == 1) tutorialCount=0;
			}
		}
	}

	void ShowText(Data.Level lv, Point focus, string txt )
	{
		BMSoundHelper.Play("use_hint");
		Scene.SendMessage<BackOverlayHandler>("HideBack");

		Form.SetActive (true);
		text.text = txt;
		
		curtain.FadeIn(0.3f, 0.9f);
		
		Material mat = tapToPlay.renderer.material;
		// Restarts the prompt's endless fade: alpha is set to 0, then tweened to 1 and back each
		// second.
		HOTween.Kill(mat);
		Color color = mat.color;
		color.a = 0;
		mat.color = color;
		color.a = 1;
		TweenParms parms = new TweenParms().Prop("color", color).Loops(-1, LoopType.Yoyo);
		HOTween.To(mat, 1, parms);
		
		Vector3 position = Coordinate.PuzzleToWorld(focus);
		position.z = -20;
		mask.transform.localPosition = position;
		mask.SetActive (true);
	}

	void ShowFinger( Data.Level lv ) 
	{
		Debugger.Assert (puzzleCtrl != null );
		Debugger.Assert (lv.hints != null && lv.hints.Length > 0 );

		// Shows only before any move and while the hint index is 0.
		if (puzzleCtrl.hintIndex == 0 && puzzleCtrl.moveCount == 0) {
			puzzleCtrl.ShowHint = true;
			finger.SetActive (true);
			finger.transform.localScale = Vector3.one;
		
			Vector3 startPos = Coordinate.PuzzleToWorld(Coordinate.IndexToPuzzle (lv.hints [0] [0]));
			Vector3 endPos = Coordinate.PuzzleToWorld(Coordinate.IndexToPuzzle (lv.hints [0] [1]));
			if (seq != null) {
				seq.Kill ();
			}
			// Endless loop: pop in at the cell of hints[0][1], slide to hints[0][0] in 0.5 s, then
			// fade out.
			seq = new Sequence (new SequenceParms ().Loops (-1));
		
			endPos.z -= 11;
			startPos.z -= 11;
		
			finger.transform.localPosition = endPos;
			seq.Append (finger.PopupFadeIn (0.3f));
			seq.Append (HOTween.To (finger.transform, 0.5f, new TweenParms ().Prop ("localPosition", startPos, false)));
			seq.Append (finger.FadeOut (0.3f, false));
			
			seq.Play ();
		}
	}
	void ShowFingerNext( Data.Level lv ) 
	{
		Debugger.Assert (puzzleCtrl != null );
		Debugger.Assert (lv.hints != null && lv.hints.Length > 0 );
		
		// Same loop as ShowFinger for the second hint move, shown only once the hint index is 1.
		if (puzzleCtrl.hintIndex == 1) 
		{
			puzzleCtrl.ShowHint = true;
			finger.SetActive (true);
			finger.transform.localScale = Vector3.one;
			
			Vector3 startPos = Coordinate.PuzzleToWorld(Coordinate.IndexToPuzzle (lv.hints [1] [0]));
			Vector3 endPos = Coordinate.PuzzleToWorld(Coordinate.IndexToPuzzle (lv.hints [1] [1]));
			if (seq != null) {
				seq.Kill ();
			}
			seq = new Sequence (new SequenceParms ().Loops (-1));
			
			endPos.z -= 11;
			startPos.z -= 11;
			
			finger.transform.localPosition = endPos;
			seq.Append (finger.PopupFadeIn (0.3f));
			seq.Append (HOTween.To (finger.transform, 0.5f, new TweenParms ().Prop ("localPosition", startPos, false)));
			seq.Append (finger.FadeOut (0.3f, false));
			
			seq.Play ();
		}
	}

	void OnMsgBeginSimulation( PuzzleCtrl puzzleCtrl ) 
	{
		DeActivate ();
	}

	void OnClickAny(tk2dUIItem item)
	{
		Scene.SendMessage<BackOverlayHandler>("ShowBack");

		Form.SetActive (false);
		mask.SetActive (false);

		// Dismissing a text tutorial falls back to the finger, which asserts that the level has
		// hints.
		ShowFinger (DataContainer<Data.Root>.Data.currentLevel);
	}

}
