/// <summary>
/// Ad banner screen positions and location-awareness modes, both starting at zero.
/// </summary>
public enum MoPubAdPosition {
	TopLeft = 0,
	TopCenter,
	TopRight,
	Centered,
	BottomLeft,
	BottomCenter,
	BottomRight
}

public enum MoPubLocationAwareness {
	TRUNCATED = 0,
	DISABLED,
	NORMAL
}
