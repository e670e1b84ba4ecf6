/// <summary>
/// Languages with their own art (GameNGUIMultiLanguageController).
/// </summary>
public enum GameLanguage
{
	English,
	ChineseSimplified,
	ChineseTraditional,
	Japanese,
	Korean,
	Russia,
}
