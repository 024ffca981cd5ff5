/// <summary>
/// Page icon alignment, stretch axis and waterfall side options.
/// </summary>
public enum PAGE_ICON_ALIGN {
	DISABLE = 0,
	TOP,
	BOTTOM
}

public enum STRETCH_SIDE {
	VIRTICAL = 0,
	HORIZONTAL,
	BOTH
}

public enum WATERFALL_SIDE {
	LEFT = 0,
	RIGHT,
	UP,
	DOWN
}
