/// <summary>
/// Locale codes; MAX_LOCALE, at five, equals the number of locales before it.
/// </summary>
public enum LocaleType {
	EN = 0,
	SE,
	DK,
	NO,
	DE,
	MAX_LOCALE
}
