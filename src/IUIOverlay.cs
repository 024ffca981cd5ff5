/// <summary>
/// Overlay handler contract: entered with a parameter object, then left.
/// </summary>
public interface IUIOverlay : IHandlerBase {
	void OnEnterUIOveray(object param);
	void OnLeaveUIOveray();
}
