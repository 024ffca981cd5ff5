/// <summary>
/// Two messenger modes: listener not required at zero, or required.
/// </summary>
public enum MessengerMode {
	DONT_REQUIRE_LISTENER = 0,
	REQUIRE_LISTENER
}
