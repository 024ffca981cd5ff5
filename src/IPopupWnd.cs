/// <summary>
/// Popup handler contract: entered with a parameter object, then left.
/// </summary>
public interface IPopupWnd : IHandlerBase {
	void OnEnterPopup(object param);
	void OnLeavePopup();
}
