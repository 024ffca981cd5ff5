/*
 * Shows a loading animation for 2 seconds, then opens the intro scene. The animation starts 0.2 s
 * after entry and repeats every 0.3 s, lighting the loading objects one more at a time.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Diagnostics;

using Data;

/// <summary>
/// 로딩 씬 핸들러.
/// </summary>
public class LoadingSceneHandler : MonoBehaviour, IHandlerBase, IGameScene {
		
	public GameObject[] loading;
	
	private int loadIndex;
	
	#region IHandlerBase implementation
	public void DoDataExchange() {
	}
	#endregion
	
	#region IGameScene implementation
	public void OnEnterScene(object param) {
		Invoke("LoadingDone", 2F);
		
		for(int i=0; i<loading.Length; i++) {
			loading[i].SetActive(false);
		}
		
		InvokeRepeating("LoadAnimation", 0.2F, 0.3F);
	}
	
	public void OnLeaveScene() {
	}
	#endregion
	
	void LoadAnimation() {
		// Cycles through Length+1 states: with 3 objects the index runs 0, 1, 2, 3, 0, lighting
		// none, the first one, the first two, then all three.
		int index = loadIndex % (loading.Length + 1);
		++loadIndex;
		
		for(int i=0; i<loading.Length; i++) {
			loading[i].SetActive(i < index);
		}
	}
	
	/// <summary>
	/// The repeating animation is cancelled here; otherwise it would keep firing after the scene
	/// change.
	/// </summary>
	void LoadingDone() {
		Scene.ChangeTo("IntroScene");
		CancelInvoke("LoadAnimation");
	}
}
