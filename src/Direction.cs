/// <summary>
/// Movement directions, with NONE as zero and RANDOM last.
/// </summary>
public enum DIRECTION {
	NONE = 0,
	UP,
	DOWN,
	LEFT,
	RIGHT,
	RANDOM
}
