#region "ENUM : GameCirclePopupLocation"
/**
	@brief	GameCirclePopup 의 Location 을 나타내는 enum
*/
public enum GameCirclePopupLocation {
    /// <summary>
    /// The three bottom positions come first, then the three top ones.
    /// </summary>
    BOTTOM_LEFT = 0,
    BOTTOM_CENTER,
    BOTTOM_RIGHT,
    TOP_LEFT,
    TOP_CENTER,
    TOP_RIGHT
}
#endregion
