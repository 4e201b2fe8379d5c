using UnityEngine;

/// <summary>
/// The languages the game is localized for, and the one the device asks for.
/// </summary>
public static class Languages
{
	public enum Language
	{
		English,
		Russian,
		Spanish,
		Italian,
		Portuguese,
		Polish,
	}

	/// <summary>
	/// The device's language; English when the game has none for it.
	/// </summary>
	public static Language GetLanguage()
	{
		switch (Application.systemLanguage)
		{
		case SystemLanguage.Russian: return Language.Russian;
		case SystemLanguage.Spanish: return Language.Spanish;
		case SystemLanguage.Italian: return Language.Italian;
		case SystemLanguage.Portuguese: return Language.Portuguese;
		case SystemLanguage.Polish: return Language.Polish;
		default: return Language.English;
		}
	}
}
