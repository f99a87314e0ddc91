using UnityEngine;

public static class FontManager
{
	public enum FontClass
	{
		Default,
		Credits
	}

	public static void SetFont(ref TextMesh textMesh, FontClass fontClass) { }
}
