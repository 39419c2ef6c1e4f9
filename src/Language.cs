/// <summary>
/// The languages that LanguageManager has a text file for.
/// </summary>
public enum Language {
	English
}
