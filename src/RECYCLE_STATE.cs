/// <summary>
/// Pool item states: abandoned at zero, then prepared, then occupied.
/// </summary>
public enum RECYCLE_STATE {
	ABANDONED = 0,
	PREPARED,
	OCCUPIED
}
