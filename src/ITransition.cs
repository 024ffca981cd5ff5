/*
 * A named transition whose coroutine runs an effect given a duration and leave and enter
 * callbacks.
 */
using System.Collections;

public interface ITransition {
	string Name { get; }
	IEnumerator ShowTransitionEffect(float duration, System.Action onDidLeaveScene, System.Action onDidEnterScene);
}
