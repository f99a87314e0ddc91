using UnityEngine;

/// <summary>
/// One font per text class, so all texts of a class share one style. Font names read
/// "name_offset_size"; the text readers parse the size from them.
/// </summary>
public static class FontManager
{
	public enum FontClass
	{
		Default,
		Credits
	}

	// Indexed by FontClass; files under Resources/Fonts.
	private static readonly string[] s_fontNames = { "Standard_1.0_40", "Credits_1.3_32" };

	public static void SetFont(ref TextMesh textMesh, FontClass fontClass)
	{
		Font font = (Font)Resources.Load("Fonts/" + s_fontNames[(int)fontClass], typeof(Font));
		if (font == null)
		{
			Debug.LogError("Font not found: " + s_fontNames[(int)fontClass]);
			return;
		}
		textMesh.font = font;
		Renderer textRenderer = textMesh.GetComponent<Renderer>();
		if (textRenderer != null)
			textRenderer.sharedMaterial = font.material;
	}
}
