using UnityEngine;

public static class LanguageConverter
{
	/// <summary>
	/// Maps the device language to a LocaLanguage through LocaLanguageLong. Unlisted languages log
	/// an error and fall back to English.
	/// </summary>
	public static LocaLanguage System2Loca(SystemLanguage input)
	{
		LocaLanguage returnLanguage = (LocaLanguage) LocaLanguageLong.English;
		
		switch (input)
		{
		case SystemLanguage.Chinese:
			returnLanguage = (LocaLanguage) LocaLanguageLong.Chinese;
			break;
		case SystemLanguage.Danish:
			returnLanguage = (LocaLanguage) LocaLanguageLong.Danish;
			break;
		case SystemLanguage.Dutch:
			returnLanguage = (LocaLanguage) LocaLanguageLong.Dutch;
			break;
		case SystemLanguage.English:
			returnLanguage = (LocaLanguage) LocaLanguageLong.English;
			break;
		case SystemLanguage.French:
			returnLanguage = (LocaLanguage) LocaLanguageLong.French;
			break;
		case SystemLanguage.German:
			returnLanguage = (LocaLanguage) LocaLanguageLong.German;
			break;
		case SystemLanguage.Greek:
			returnLanguage = (LocaLanguage) LocaLanguageLong.Greek;
			break;
		case SystemLanguage.Italian:
			returnLanguage = (LocaLanguage) LocaLanguageLong.Italian;
			break;
		case SystemLanguage.Japanese:
			returnLanguage = (LocaLanguage) LocaLanguageLong.Japanese;
			break;
		case SystemLanguage.Korean:
			returnLanguage = (LocaLanguage) LocaLanguageLong.Korean;
			break;
		case SystemLanguage.Polish:
			returnLanguage = (LocaLanguage) LocaLanguageLong.Polish;
			break;
		case SystemLanguage.Portuguese:
			returnLanguage = (LocaLanguage) LocaLanguageLong.Portuguese;
			break;
		case SystemLanguage.Russian:
			returnLanguage = (LocaLanguage) LocaLanguageLong.Russian;
			break;
		// SerboCroatian maps to Portuguese_Brasil, not to a Serbian or Croatian entry.
		case SystemLanguage.SerboCroatian:
			returnLanguage = (LocaLanguage) LocaLanguageLong.Portuguese_Brasil;
			break;
		case SystemLanguage.Spanish:
			returnLanguage = (LocaLanguage) LocaLanguageLong.Spanish;
			break;
		case SystemLanguage.Swedish:
			returnLanguage = (LocaLanguage) LocaLanguageLong.Swedish;
			break;
		default:
			Debug.LogError("ERROR CONVERTING SYSTEMLANGUAGE...");
			break;
		}
		
		return returnLanguage;
	}
}
