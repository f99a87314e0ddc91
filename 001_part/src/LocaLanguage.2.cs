using UnityEngine;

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
