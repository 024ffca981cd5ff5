using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a callback later, on the frame loop.
/// </summary>
public class TaskManager : SingletonMonoBehaviour<TaskManager> {

	public static void DoNextFrame(Action task) {
		Instance.StartCoroutine(CoDo(task, null));
	}

	public static void DoSecondsAfter(Action task, float seconds) {
		Instance.StartCoroutine(CoDo(task, new WaitForSeconds(seconds)));
	}

	static IEnumerator CoDo(Action task, YieldInstruction wait) {
		yield return wait;
		task();
	}
}
