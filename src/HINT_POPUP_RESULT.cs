/**
	@brief	HintPopup result 값
*/
public enum HINT_POPUP_RESULT {
    /// <summary>
    /// NONE is 0 and means no choice was made.
    /// </summary>
    NONE = 0,
    USE,
    DELETE
}
