/// <summary>
/// Scene handler contract: entered with a parameter object, then left.
/// </summary>
public interface IGameScene : IHandlerBase {
	void OnEnterScene(object param);
	void OnLeaveScene();
}
