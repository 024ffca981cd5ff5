public class FailPopupHandler : ResultPopupHandler {
}
