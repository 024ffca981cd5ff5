/**
	@brief	ClearPopup result 값
*/
public enum CLEAR_POPUP_RESULT {
    /// <summary>
    /// BACK is 0, and the values follow in order.
    /// </summary>
    BACK = 0,
    RETRY,
    NEXT
}
