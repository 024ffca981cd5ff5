/// <summary>
/// Base handler contract with a single DoDataExchange method, extended by scene, popup and overlay
/// handlers.
/// </summary>
public interface IHandlerBase {
	void DoDataExchange();
}
