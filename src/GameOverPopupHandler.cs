public class GameOverPopupHandler : ResultPopupHandler {

	public tk2dTextMesh score;

	public override void OnEnterPopup(object param) {
		// The param is the arcade score as a boxed int.
		score.text = ((int)param).ToString("N0");
		score.Commit();
		base.OnEnterPopup(param);
	}
}
