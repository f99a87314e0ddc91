/*
 * Static access point for localized strings, backed by one scene component that is found on first
 * use. The component loads the dictionary for the current language from a LocaCSVParser on the
 * same object and reloads it only when the language changes. The current language is the device
 * language unless an override is on. The override survives only in the editor, and setting a
 * language through this class turns it on.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocaStringProvider : MonoBehaviour {
	private static LocaStringProvider Instance
	{
		get;
		set;
	}

	public bool m_enableLanguageOverride;
	public LocaLanguage m_overrideLanguage = LocaLanguageLong.German;

	public bool m_testMode = false;

	private Dictionary<string, string> m_localizedDictionary;
	private LocaLanguage m_loadedLanguage;

	private LocaCSVParser m_csvParser;
	private bool m_initialized;
	
	static public string GetLocalizedString(string key)
	{
		if (FindInstance())
		{
			// A found string gets escape and tag processing. A missing key or missing provider
			// logs an error and returns a marker string instead.
			if (Instance.m_localizedDictionary.ContainsKey(key))
			{
				return Instance.ProcessStringSpecialChars(Instance.m_localizedDictionary[key]);
			}
			else
			{
				Debug.LogError("Unknown localization key: " + key + ".");
			}
		}
		else
		{
			Debug.LogError("Unable to find LocaStringProvider.");
		}
		return "#ERROR_LSP1#";
	}

	static public string GetAllLocalizedStringsCombined(LocaLanguage lang)
	{
		string result = string.Empty;
		if(FindInstance())
		{
			// The language change is made through the override, so it stays in effect after this
			// call returns.
			Instance.CurrentLanguage = lang;
			Instance.LoadLanguage();
			string[] idKeys = GetStringIDs();
			for(int i=0; i < idKeys.Length; i++)
			{
				// Texts are joined in key order with no separator.
				result += Instance.m_localizedDictionary[idKeys[i]];
			}
		}
		return result;
	}

	static public string[] GetStringIDs()
	{
		string[] result = new string[]{};
		if(FindInstance())
		{
			return Instance.m_csvParser.GetStringIDs();
		}
		return result;
	}

	static public void SetLanguage(LocaLanguage language)
	{
		if(FindInstance())
		{
			// An unchanged language skips the reload.
			if(Instance.CurrentLanguage != language)
			{
				if(Instance.CurrentLanguage != null)
					Debug.Log("Change from " + Instance.CurrentLanguage.ToLongString() + " to " + language.ToLongString());
				Instance.CurrentLanguage = language;
				Instance.LoadLanguage();
			}
		}
	}

	/// <summary>
	/// Shortcut method
	/// </summary>
	static public LocaLanguage GetCurrentLanguage
	{
		get 
		{ 
			if(FindInstance())
				return Instance.CurrentLanguage; 
			return null; 
		}
	}

	static private bool FindInstance()	
	{	
		// FindObjectOfType runs only while no instance is cached.
		if(Instance == null)
		{
			Instance = FindObjectOfType<LocaStringProvider>();
		}
		if(Instance != null)
		{
			// Initialize returns at once when already loaded, so calling it on every lookup costs
			// little.
			Instance.Initialize();

			return true;
		}
		else
		{
			return false;
		}
	}
		
	/// <summary>
	/// The override while it is on, else the device language; writing sets and enables the override.
	/// </summary>
	public LocaLanguage CurrentLanguage 
	{ 
		get
		{
			return m_enableLanguageOverride ? m_overrideLanguage : PlayerManager.DeviceLanguage;
		}
		private set
		{
			Debug.Log("Set override language...");
			m_overrideLanguage = value;
			m_enableLanguageOverride = true;	
		}
	}

	void Awake()
	{
		Initialize();
	}

	private void Initialize()
	{
		if(m_initialized && m_localizedDictionary != null)
			return;

		// Whichever component initializes last becomes the static instance.
		Instance = this;
		m_csvParser = GetComponent<LocaCSVParser>();
		// Outside the editor the serialized override is always turned off.
		m_enableLanguageOverride = m_enableLanguageOverride && Application.isEditor;
		LoadLanguage();
		m_initialized = true;
	}

	private void LoadLanguage()
	{
		LocaLanguage languageToLoad = CurrentLanguage;
		if(m_enableLanguageOverride)
		{
			languageToLoad = m_overrideLanguage;
			// The warning is logged only when the override differs from the language already
			// loaded.
			if(languageToLoad != m_loadedLanguage)
			{
				Debug.LogWarning("Editor language override: " + languageToLoad);
			}
		}
		
		// A null dictionary forces a load even for the same language, as on first initialization.
		if(m_loadedLanguage != languageToLoad || m_localizedDictionary == null)
		{
			m_csvParser.SetCurrentActiveLanguage(languageToLoad);
			m_localizedDictionary = m_csvParser.GetLocalizedDictionary();
			m_loadedLanguage = languageToLoad;
		}
	}
	
	string ProcessStringSpecialChars(string input)
	{
		string output = input;
		// Converts the two-character sequences backslash-n and backslash-t stored in the table, so
		// a text written as A\nB becomes two lines.
		output = output.Replace("\\n", "\n");
		output = output.Replace("\\t", "\t");

		// Both <br> and <\br> become line breaks.
		output = output.Replace("<br>", "\n");
		output = output.Replace("<\\br>", "\n");

		return output;
	}
}
