/*
 * Cross-fades the top and bottom background sprites between packages, naming each sprite from the
 * lowercased package name plus "_top" or "_bottom". Each layer keeps a pool seeded with its scene
 * sprite. A change takes an inactive pooled sprite, or clones the scene sprite, and fades it in
 * over 0.5 s. The current sprite fades out and is deactivated when its fade completes, which makes
 * it available to the pool again.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio.Diagnostics;

using PriveLio;
using PriveLio.Store;

using Holoville.HOTween;

using Data;

public class BGHandler : SingletonMonoBehaviour<BGHandler> {
	public tk2dSprite background;
	public tk2dSprite foreground;
	
	/// <summary>
	/// Lowercased name of the package on screen; ChangeBG compares against it to skip changes to
	/// the same package.
	/// </summary>
	private string		currentPackageName;
	private tk2dSprite	currentBG;
	private tk2dSprite	currentFG;
	private List<tk2dSprite> bgPool = new List<tk2dSprite>();
	private List<tk2dSprite> fgPool = new List<tk2dSprite>();

	protected override void Awake () {
		base.Awake();
		
		this.currentBG = background;
		this.currentFG = foreground;
		bgPool.Add(background);
		fgPool.Add(foreground);

		// The first package is shown at startup by setting the names directly, without any fade.
		this.currentPackageName = DataContainer<Root>.Data.packageTables.packages[0].name.ToLower();
		this.background.spriteName = string.Format("{0}_top", this.currentPackageName);
		this.foreground.spriteName = string.Format("{0}_bottom", this.currentPackageName);
	}
	
	public void ChangeBG(Package package) {
		// Asking for the package already shown does nothing, so the frequent calls made on every
		// score change cost little.
		if(currentPackageName == package.name.ToLower()) return;
		this.currentPackageName = package.name.ToLower();

		tk2dSprite bg = GetIdleSprite(this.background.gameObject, bgPool);
		tk2dSprite fg = GetIdleSprite(this.foreground.gameObject, fgPool);

		this.FadeOut(currentBG);
		this.FadeOut(currentFG);
		bg.spriteName = string.Format("{0}_top", currentPackageName);
		fg.spriteName = string.Format("{0}_bottom", currentPackageName);
		this.FadeIn(bg);
		this.FadeIn(fg);
		currentBG = bg;
		currentFG = fg;
	}
	
	public void ChangeDefaultBG() {
		this.ChangeBG(DataContainer<Root>.Data.packageTables.packages[0]);
	}
	
	/// <summary>
	/// Returns the first inactive sprite in the pool. If every pooled sprite is active, for example
	/// while a fade-out is still running, it clones the mold, places the clone under the same
	/// parent and at the same local position as the pool's first entry, and adds it to the pool.
	/// The returned sprite is always active.
	/// </summary>
	tk2dSprite GetIdleSprite(GameObject mold, List<tk2dSprite> pool) {
		tk2dSprite sprite = null;
		foreach(var refer in pool) {
			if(!refer.gameObject.activeSelf) {
				sprite = refer;
				break;
			}
		}
		
		if(sprite == null) {
			sprite = (Instantiate(mold) as GameObject).GetComponent<tk2dSprite>();
			sprite.transform.parent = pool[0].transform.parent;
			sprite.transform.localPosition = pool[0].transform.localPosition;
			pool.Add(sprite);
		}
		
		sprite.gameObject.SetActive(true);
		
		return sprite;
	} 
	  
	void FadeIn(tk2dSprite sprite) {
		sprite.color = new Color(1, 1, 1, 0);
		HOTween.To(sprite, 0.5F, "color", Color.white);
	}
	
	void FadeOut(tk2dSprite sprite) {
		TweenParms parms = new TweenParms();
		parms.Prop("color", new Color(1, 1, 1, 0));
		parms.OnComplete(delegate() {
			sprite.gameObject.SetActive(false);
		});

		// The duration scales with the current alpha, so a sprite that is half faded in (alpha
		// 0.5) takes 0.25 s to fade out.
		HOTween.To(sprite, 0.5F * sprite.color.a, parms);
	}
}
