/*
 * Picks language and country codes and a device class from the running system and screen.
 * LanguageCode is filled lazily from the system language unless something assigns it; CountryCode
 * is always recomputed from the system language. RDWebManager reads all three to build its request
 * URLs.
 */
using UnityEngine;

namespace RenmeRia
{
	public class RDDataManager
	{
		public static string _languageCode = null;
		public static string LanguageCode
		{
			get 
			{ 
				// Assigning null makes the next read fall back to the system language again.
				if (_languageCode == null) {
					_languageCode = GetBackupLanguageCode();
				}
				return _languageCode; 
			}
			set
			{
				_languageCode = value;
			}
		}

		public static string GetBackupLanguageCode()
		{
			// The system language is mapped to a short code, and any language not listed gives
			// "en", so English and unknown languages both produce "en".
			switch (Application.systemLanguage) {
			case SystemLanguage.French:
				return "fr";
			case SystemLanguage.Italian:
				return "it";
			case SystemLanguage.German:
				return "de";
			case SystemLanguage.Spanish:
				return "es";
			case SystemLanguage.Dutch:
				return "nl";
			case SystemLanguage.Swedish:
				return "sv";
			case SystemLanguage.Danish:
				return "da";
			case SystemLanguage.Norwegian:
				return "no";
			case SystemLanguage.Finnish:
				return "fi";
			case SystemLanguage.Czech:
				return "cs";
			case SystemLanguage.Greek:
				return "gr";
			case SystemLanguage.Portuguese:
				return "pt";
			case SystemLanguage.Russian:
				return "ru";
			case SystemLanguage.Chinese:
				return "zh-Hans";
			default:
				return "en";
			}
		}
		
		public static string CountryCode
		{
			get 
			{ 
				// The country comes from the system language, not the device region. For example,
				// German gives "DE" and English gives "US".
				return GetBackupCountryCode();
			}
		}

		public static bool IsAppStoreBuild 
		{ 
			get
			{
				return false;
			} 
		}
		
		public static string GetBackupCountryCode()
		{
			switch (Application.systemLanguage) {
			case SystemLanguage.German:
				return "DE";
			case SystemLanguage.French:
				return "FR";
			case SystemLanguage.Italian:
				return "IT";
			case SystemLanguage.Spanish:
				return "ES";
			case SystemLanguage.Dutch:
				return "NL";
			default:
				return "US";
			}
		}
		
		
		public static DeviceType DeviceType
		{
			get 
			{ 
				int width = Screen.width;
				int height = Screen.height;
				
				// Width and height are swapped so that width is always the longer side, which
				// makes the result the same in portrait and landscape.
				if (width < height) {
					int temp = width;
					width = height;
					height = temp;
				}

				// For example, 640x1136 portrait becomes width 1136, which gives iPhone4inch;
				// 640x960 gives iPhoneClassic; and 768x1024 gives iPad. Any other width above 960
				// also gives iPad.
				if (width <= 960) {
					return DeviceType.iPhoneClassic;
				}
				
				if (width == 1136) {
					return DeviceType.iPhone4inch;
				}
				
				return DeviceType.iPad;
			}
		}

		public static void Log(string message)
		{
			Debug.Log("RDDataManager: " + message);
		}
	}
}
