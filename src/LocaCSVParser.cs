/*
 * Parses a tab-separated text asset into one key-to-text dictionary per language and returns the
 * dictionary for a chosen language. GetLines splits the raw text into rows and cells and honours
 * quotes. ParseCSVFile builds the tables, and the getters parse on first use. A language missing
 * as a region variant falls back to its base code.
 */
using UnityEngine;
using System.Collections.Generic;

//Columns are languages, rows are strings
public class LocaCSVParser : MonoBehaviour {
	[SerializeField]
	private TextAsset CSVFile;
	private char quoteChar = '"';
	private LocaLanguage activeLanguage;
	private Dictionary<string, string> currentLanguageSet;
	
	//Dictionary<LANGUAGE, Dictionary<KEY, TEXT>>
	private Dictionary<string, Dictionary<string, string>> localization;
	
	public void ParseCSVFile()
	{
		if(!CSVFile)
		{
			Debug.LogError("No csv file provided.");
			return;
		}
		
		string csvRawText = CSVFile.text;

		localization = new Dictionary< string, Dictionary<string, string> >();
		List<string[]> lines = GetLines(csvRawText);
		// Row 0 sets only the column count. Row 1 holds the language codes, and each later row
		// holds a key in column 0 followed by its texts; column 0 is never a language. For rows
		// "x\tde\ten", "id\tde\ten" and "HELLO\tHallo\tHello", the table gets "de" and "en", each
		// with key HELLO.
		for(int j = 1; j < lines[0].Length; j++)
		{
			Dictionary<string, string> key_str_dictionary = new Dictionary<string, string>();
			for(int i = 2; i < lines.Count; i++)
			{
				string[] curSplitEntry = lines[i];

				// Line breaks are stripped from keys only, not from texts. A row shorter than the
				// header makes the index throw, and a repeated key makes Add throw.
				key_str_dictionary.Add(curSplitEntry[0].Replace("\n", string.Empty).Replace("\r", string.Empty), curSplitEntry[j]);
			}
			localization.Add(lines[1][j], key_str_dictionary);
		}
	}

	public void SetCurrentActiveLanguage(LocaLanguage language)
	{
		activeLanguage = language;
	}

	public Dictionary<string, string> GetLocalizedDictionary()
	{
		if(localization == null)
			ParseCSVFile();

		if(activeLanguage == null)
		{
			Debug.LogError("Tried to get localized dictionary with activeLocale, but activeLocale is not set.");
			return new Dictionary<string, string>();
		}
	
		return GetLocalizedDictionary(activeLanguage);
	}

	public Dictionary<string, string> GetLocalizedDictionary(LocaLanguage lang)
	{
		if(localization == null)
			ParseCSVFile();

		string shortLang = lang.ToShortString();
		// A missing "pt_br" becomes "pt"; only the part after the last underscore is dropped.
		if(!localization.ContainsKey(shortLang))
		{
			// pt_br : fallback pt
			if(shortLang.Contains("_"))
			{
				shortLang = shortLang.Substring(0, shortLang.LastIndexOf("_"));
			}
		}
		if(localization.ContainsKey(shortLang))
		{
			return localization[shortLang];
		}

		Debug.LogError("Language not found: " + lang.ToLongString() + " (" + lang.ToShortString() + ")");
		return new Dictionary<string, string>();
	}

	public string[] GetStringIDs()
	{
		Debug.LogWarning("Should not be used at runtime - only editor!");
		if(localization == null)
			ParseCSVFile();
		// Stays empty when the table has no languages.
		string[] result = new string[]{};
		
		Dictionary<string, Dictionary<string, string>>.Enumerator enumer = localization.GetEnumerator();
		// Keys come from whichever language enumerates first. Every language was built from the
		// same rows, so they all share one key set.
		if(enumer.MoveNext())
		{
			if (enumer.Current.Value != null)
			{
				Dictionary<string, string> dict = enumer.Current.Value;
				result = new string[dict.Count];
				dict.Keys.CopyTo(result,0);
			}
		}
		return result;
	}

	private List<string[]> GetLines(string csvContent)
	{
		bool isInsideQuote = false;
		string currentString = string.Empty;
		List<string[]> returnList = new List<string[]>();

		for (int i = 0; i < csvContent.Length; ++i) 
		{
			// Quote characters toggle quoting and are not kept in the cell text, so a doubled
			// quote adds nothing.
			if(csvContent[i] == quoteChar) 
			{
				isInsideQuote = !isInsideQuote;
			}
			else if (csvContent[i] == '\n' && !isInsideQuote)
			{
				// A newline inside quotes stays in the cell. Outside quotes it ends the row, which
				// is then split on tabs.
				returnList.Add(currentString.Split('\t'));
				currentString = string.Empty;
			}
			else if(csvContent[i] == '\r' && (i+1 < csvContent.Length) && !isInsideQuote)
			{
				// In "\r\n" the \r is dropped and the \n ends the row, while a lone \r ends the
				// row itself. A \r as the last character fails the bounds check and is kept as
				// text.
				if(csvContent[i+1] != '\n')
				{
					//Found single \r line return, need to process line!
					returnList.Add(currentString.Split('\t'));
					currentString = string.Empty;
				}
			}
			else 
			{
				//add the character!
				currentString += csvContent[i];
			}
		}
		// A last line with no trailing newline counts too.
		if (currentString.Length > 0)
		{
			returnList.Add(currentString.Split('\t'));
		}
		return returnList;
	}
}
