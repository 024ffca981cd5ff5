/*
 * Drives one package button. SetData fills the sprite, lock state and unlock star count from a
 * Package. A click on a locked package opens the locked popup with the stars still needed;
 * otherwise it plays the button effect and then sends OnClickPackage with the package to the
 * listener.
 */
using UnityEngine;
using System.Collections;
using Data;

public class PackageHandler : MonoBehaviour {
	
	public GameObject listener;
	public tk2dSprite background;
	public GameObject locked;
	public GameObject playIcon;
	public GameObject playIconEffect;
	public tk2dTextMesh unlockStarCnt;
	
	Data.Package data;

	void Awake() {
	}
	
	public void SetData(Data.Package _data) {
		PriveLio.Diagnostics.Debugger.Assert(_data != null);
		
		playIconEffect.GetComponent<ButtonParticle>().ResetEffect();
		
		data = _data;
		background.spriteName = string.Format("stage_box_{0}", data.name.ToLower());
		
		// Runs before the lock state is read below, so a purchased IAP package shows as unlocked
		// at once.
		if(data.record.locked && data.IsIAPPackage() && data.IsPurchasedPackage()) {
			data.Unlock();	
		}
				
		locked.SetActive(data.record.locked);
		playIcon.SetActive(!data.record.locked);
		
		if(data.record.locked) {			
			unlockStarCnt.text = _data.GetUnlockStarCount(DataContainer<Data.Root>.Data).ToString("N0");
		}
	}
	
	void OnClickPackage(tk2dUIItem item) {		
		if(data.record.locked) {
			// The parameter is unlock stars minus total stars; for example, 30 needed with 22
			// earned passes 8.
			Scene.ShowPopup("PackageLockedPopup",
				(data.GetUnlockStarCount(DataContainer<Data.Root>.Data) - DataContainer<Data.Root>.Data.TotalStarCount()), 
				parm=>{});
		} else {
			StartCoroutine(CoButtonEffect(()=>{
				if(listener != null) {
					listener.SendMessage("OnClickPackage", data);
				}
			}));
		}
	}
	
		
	/// <summary>
	/// Hides the play icon for the 1.2 second particle effect and resets the effect, but does not
	/// reactivate the icon. Scene.Unlock runs before the callback.
	/// </summary>
	IEnumerator CoButtonEffect(System.Action callback){
		playIcon.SetActive(false);
		playIconEffect.GetComponent<ButtonParticle>().ShowEffect();

		yield return new WaitForSeconds(1.2f);		
		playIconEffect.GetComponent<ButtonParticle>().ResetEffect();
		
		Scene.Unlock();
		
		if(callback != null)
			callback();
	}
}
