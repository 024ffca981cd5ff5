/*
 * Drives one level button. A locked level shows a locked sprite with no number and hides the
 * stars. An open level shows num+1, an open or opened sprite depending on whether best is zero,
 * and best stars out of three. Clicks on open levels send OnClickStage to the listener.
 */
using UnityEngine;

public class StageHandler : MonoBehaviour {
	
	public GameObject listener;	
	public tk2dSprite background;
	public GameObject[] stars;
	public tk2dTextMesh stageIndex;
	
	Data.Level data;

	public void SetData(Data.Level _data) {
		PriveLio.Diagnostics.Debugger.Assert(_data != null);
		
		data = _data;
		
		if(data.record.locked) {			
			stageIndex.text = string.Empty;
			background.spriteName = "level_btn_locked";
			stars[0].transform.parent.gameObject.SetActive(false);
		} else {
			stageIndex.text = string.Format("{0}", (data.num + 1));
	
			if(data.record.best == 0) {
				background.spriteName = "level_btn_open";
			} else {
				background.spriteName = "level_btn_opened";
			}
			
			stars[0].transform.parent.gameObject.SetActive(true);
			for(int i = 0; i < 3; i++) {
				// best=2 lights stars 0 and 1; stars needs at least three entries sharing one
				// parent.
				stars[i].SetActive(i < data.record.best);
			}
		}
		stageIndex.Commit();
	}
	
	void OnClickStage(tk2dUIItem item) {
		if(data.record.locked) {
			Debug.Log("Locked !!!");
			return;
		}
		
		if(listener != null){
			listener.SendMessage("OnClickStage", data);		
		}
	}
}
