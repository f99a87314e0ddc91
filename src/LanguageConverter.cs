/*
 * Converts Unity's SystemLanguage into the game's LocaLanguage with one static switch that keeps
 * no state between calls.
 */
using UnityEngine;

public static class LanguageConverter
{
	/// <summary>
	/// Maps the device language to a LocaLanguage through LocaLanguageLong. Unlisted languages log
	/// an error and fall back to English.
	/// </summary>
	public static LocaLanguage System2Loca(SystemLanguage input)
	{
		// Starts as English, so both SystemLanguage.English and any unmatched value return
		// English; only the default branch tells the two apart, by logging.
		LocaLanguage returnLanguage = LocaLanguageLong.English;
		
		// Sixteen system languages have cases here; others, such as Finnish, Norwegian and
		// Turkish, reach the default branch.
		switch (input)
		{
		case SystemLanguage.Chinese:
			returnLanguage = LocaLanguageLong.Chinese;
			break;
		case SystemLanguage.Danish:
			returnLanguage = LocaLanguageLong.Danish;
			break;
		case SystemLanguage.Dutch:
			returnLanguage = LocaLanguageLong.Dutch;
			break;
		case SystemLanguage.English:
			returnLanguage = LocaLanguageLong.English;
			break;
		case SystemLanguage.French:
			returnLanguage = LocaLanguageLong.French;
			break;
		case SystemLanguage.German:
			returnLanguage = LocaLanguageLong.German;
			break;
		case SystemLanguage.Greek:
			returnLanguage = LocaLanguageLong.Greek;
			break;
		case SystemLanguage.Italian:
			returnLanguage = LocaLanguageLong.Italian;
			break;
		case SystemLanguage.Japanese:
			returnLanguage = LocaLanguageLong.Japanese;
			break;
		case SystemLanguage.Korean:
			returnLanguage = LocaLanguageLong.Korean;
			break;
		case SystemLanguage.Polish:
			returnLanguage = LocaLanguageLong.Polish;
			break;
		case SystemLanguage.Portuguese:
			returnLanguage = LocaLanguageLong.Portuguese;
			break;
		case SystemLanguage.Russian:
			returnLanguage = LocaLanguageLong.Russian;
			break;
		// SerboCroatian maps to Portuguese_Brasil, not to a Serbian or Croatian entry.
		case SystemLanguage.SerboCroatian:
			returnLanguage = LocaLanguageLong.Portuguese_Brasil;
			break;
		case SystemLanguage.Spanish:
			returnLanguage = LocaLanguageLong.Spanish;
			break;
		case SystemLanguage.Swedish:
			returnLanguage = LocaLanguageLong.Swedish;
			break;
		default:
			// Logs but does not throw, so callers always get a language back;
			// SystemLanguage.Arabic, for example, lands here and returns English.
			Debug.LogError("ERROR CONVERTING SYSTEMLANGUAGE...");
			break;
		}
		
		return returnLanguage;
	}
}
