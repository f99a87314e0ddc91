using System;

/// <summary>
/// Order must match LocaLanguageLong so casting between the two enums by index pairs code with
/// name.
/// </summary>
public enum LocaLanguageShort
{
	de,      // German
	en,
	ja,      // Japanese
	es_ES,   // Spanish_Spain
	fr,
	ru,      // Russian
	zh,      // Chinese
	pt_BR,   // Portuguese_Brasil
	pt,      // Portuguese
	pl,      // Polish
	ko,      // Korean
	el,
	it,      // Italian
	sv,      // Swedish
	nl,      // Dutch
	da,      // Danish
	en_GB,
	es,      // Spanish
	ms,      // Malay
	hi,      // Hindi
	th       // Thai
};

/// <summary>
/// Entry positions must stay aligned with LocaLanguageShort.
/// </summary>
public enum LocaLanguageLong{
	German,
	English,
	Japanese,
	Spanish_Spain,
	French,
	Russian,
	Chinese,
	Portuguese_Brasil,
	Portuguese,
	Polish,
	Korean,
	Greek,
	Italian,
	Swedish,
	Dutch,
	Danish,
	English_GB,
	Spanish,
	Malay,
	Hindi,
	Thai
};

[Serializable]
public class LocaLanguage : IEquatable<LocaLanguage>
{
	/// <summary>
	/// Holds the position in both enums. Nothing checks the range, so an out-of-range value prints
	/// as its number from ToShortString and ToLongString.
	/// </summary>
	public int languageIndex;

	/// <summary>
	/// Returns the current language as its short code string (i.e. "zh", "ja", "en", "de").
	/// </summary>
	public string ToShortString()
	{
		return ((LocaLanguageShort) this).ToString();
	}

	/// <summary>
	/// Returns the current language as its full-length name (i.e. "Chinese", "Japanese", "English", "German").
	/// </summary>
	public string ToLongString()
	{
		return ((LocaLanguageLong) this).ToString();
	}

	//
	// IEQUATABLE-RELATED OVERRIDES:
	//
	public bool Equals(LocaLanguage other)
	{
		// Goes through operator ==, so a null argument returns false instead of throwing.
		return other == this;
	}

	/// <summary>
	/// Implicit cast operator: LocaLanguageShort from LocaLanguage.
	/// </summary>
	public static implicit operator LocaLanguageShort(LocaLanguage l) // cast from LocaLanguage
	{
		// A null l throws here, as it does in the LocaLanguageLong cast.
		return (LocaLanguageShort) l.languageIndex;
	}

	/// <summary>
	/// Implicit cast operator: LocaLanguageLong from LocaLanguage.
	/// </summary>
	public static implicit operator LocaLanguageLong(LocaLanguage l) // cast from LocaLanguage
	{
		return (LocaLanguageLong) l.languageIndex;
	}

	/// <summary>
	/// Implicit cast operator: LocaLanguage from a LocaLanguageShort.
	/// </summary>
	public static implicit operator LocaLanguage(LocaLanguageShort l) // cast from LocaLanguageShort
	{
		return new LocaLanguage()
		{
			languageIndex = (int)l,
		};
	}

	/// <summary>
	/// Implicit cast operator: LocaLanguage from a LocaLanguageLong.
	/// </summary>
	public static implicit operator LocaLanguage(LocaLanguageLong l) // cast from LocaLanguageLong
	{
		return new LocaLanguage()
		{
			languageIndex = (int)l,
		};
	}

	/// <summary>
	/// Equality Check
	/// </summary>
	public static bool operator ==(LocaLanguage a, LocaLanguage b)
	{
		if (ReferenceEquals(a, b))
			return true;

		// Casting to object compares references, so this operator does not call itself again.
		if (((object)a == null) || ((object)b == null))
			return false;
		
		return a.languageIndex == b.languageIndex;
	}

	/// <summary>
	/// Inequality Check
	/// </summary>
	public static bool operator !=(LocaLanguage a, LocaLanguage b)
	{
		return !(a == b);
	}

	/// <summary>
	/// Implicit cast operator: LocaLanguage from SystemLanguage.
	/// </summary>
	public static implicit operator LocaLanguage(UnityEngine.SystemLanguage l) // Cast-in from UnityEngine.SystemLanguage
	{
		switch (l)
		{
			case (UnityEngine.SystemLanguage.German):
				// Each enum result becomes a new LocaLanguage through the LocaLanguageLong cast.
				return (LocaLanguageLong.German);

			case (UnityEngine.SystemLanguage.English):
				return (LocaLanguageLong.English);

			case (UnityEngine.SystemLanguage.Japanese):
				return (LocaLanguageLong.Japanese);

			case (UnityEngine.SystemLanguage.French):
				return (LocaLanguageLong.French);

			case (UnityEngine.SystemLanguage.Russian):
				return (LocaLanguageLong.Russian);

			case (UnityEngine.SystemLanguage.Chinese):
				return (LocaLanguageLong.Chinese);

			case (UnityEngine.SystemLanguage.Portuguese):
				return (LocaLanguageLong.Portuguese);

			case (UnityEngine.SystemLanguage.Polish):
				return (LocaLanguageLong.Polish);

			case (UnityEngine.SystemLanguage.Korean):
				return (LocaLanguageLong.Korean);

			case (UnityEngine.SystemLanguage.Greek):
				return (LocaLanguageLong.Greek);

			case (UnityEngine.SystemLanguage.Italian):
				return (LocaLanguageLong.Italian);

			case (UnityEngine.SystemLanguage.Swedish):
				return (LocaLanguageLong.Swedish);

			case (UnityEngine.SystemLanguage.Dutch):
				return (LocaLanguageLong.Dutch);

			case (UnityEngine.SystemLanguage.Danish):
				return (LocaLanguageLong.Danish);

			case (UnityEngine.SystemLanguage.Spanish):
				return (LocaLanguageLong.Spanish);
		}

		// else
		UnityEngine.Debug.LogError("Unsupported 'Unity-native' language: SystemLanguage." + l);
		// Callers must handle null for any language not listed above.
		return (null);
	}
}
