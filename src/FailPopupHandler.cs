/// <summary>
/// The FailPopup layout adds this type to its root; all its behaviour comes from
/// ResultPopupHandler.
/// </summary>
public class FailPopupHandler : ResultPopupHandler {
}
