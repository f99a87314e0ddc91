/*
 * Fills a TextMesh once with the credits. It applies the credits font, moves the object up by an
 * amount derived from the font size, tints a shadow copy black if needed, builds the localized
 * credits text and then removes this component. DetectFontSize reads the font size from the font's
 * name, and that size is used only for the upward shift.
 */
using UnityEngine;

public class SetCreditsText : MonoBehaviour {

	public bool		m_isShadow;
	
	private TextMesh	m_textMesh	= null;
	private float		m_fontSize;
		
	void Start ()
	{
		m_textMesh = GetComponent<TextMesh>();
		
		if(m_textMesh != null)
		{
			SetFont();
			SetText();
		}
		else
		{
			Debug.LogError("TextMesh not found!", this);
		}

		// Only this component is destroyed; the TextMesh keeps its text.
		Destroy(this);
	}
	
	void SetFont()
	{	
		FontManager.SetFont(ref m_textMesh, FontManager.FontClass.Credits);
		
		DetectFontSize(m_textMesh);
		
		// With a world y scale of 1 and a parsed size of 20, the shift is 0.52 units. If parsing
		// the size failed, m_fontSize stays 0 and the object does not move.
		float shift = 0.026f * transform.lossyScale.y* m_fontSize;
		
		transform.Translate(Vector3.up * shift, Space.Self);
		
		// The queue is read from the shared material before renderer.material creates this
		// renderer's own copy, so the black copy keeps the same queue.
		int renderQueue = renderer.sharedMaterial.renderQueue;
		
		if(m_isShadow)
		{
			if(m_textMesh.font.material != null)
			{
				if(Color.black != m_textMesh.font.material.color)
				{
					// The copy is hidden and is not saved with the scene.
					renderer.material.hideFlags = HideFlags.HideAndDontSave;
					renderer.material.color = Color.black;
					renderer.material.renderQueue = renderQueue;
				}
				else
				{
					Debug.Log("Color already black...");
				}
			}
			else
			{
				Debug.Log("No material found!");
			}
		}
	}
	
	void SetText()
	{
		// Both separators are a single newline in either branch, so the shadow text and the front
		// text get the same line layout.
		string spaceString 		= "\n";
		string lineSpaceString 	= "\n";
		
		
		if(m_isShadow)
		{
			spaceString 		= "\n";
			lineSpaceString 	= "\n";	
		}
		
		string text = string.Empty;
		
		// Each block is a localized heading from LocaStringProvider followed by literal credit
		// lines, with blank lines between blocks.
		text = spaceString + LocaStringProvider.GetLocalizedString("credits_garroza_android") + "\n\n\n\n";
		
		text += spaceString + LocaStringProvider.GetLocalizedString("credits_01") + lineSpaceString + LocaStringProvider.GetLocalizedString("title") 			+ "\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_02") + spaceString + "Paul Lindner\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_03") + spaceString +  "Tobias Kramer\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_04") + spaceString +  "Lukas Ebert\nFelix Hartung\nJonas Reiter\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_05") + spaceString +  "Moritz Falk\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_06") + spaceString +  "Julia Hansen\nOliver Brandt-Seidel\nYara Haddad\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_07") + spaceString +  "Stefan Gerlach\nTim Vogel\nJulia Hansen\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_08") + spaceString +  "Erik Novak\nSimon Lewandowski\nRobert Hahn\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_09") + spaceString +  "Florian Berg\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_10") + spaceString +  "Katrin Wolff\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_11") + spaceString +  "Sample Sound Studio\nRalf Krause\nMarkus Engel\nAndreas Kühn\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_12") + spaceString +  "Sandra Keller\nNina Roth\nThomas Weber\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_13") + spaceString +  "Kiro, Velan & Tum\nDennis Koch\nUwe Schreiber\nLea-Sophie Maier\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_14") + spaceString +  "Liam Becker\nHanna Peters\nRalf Krause\nPetra Becker\nSven Hoffmann\nKevin \"Zed\" Lorenz\nGreta Busch\nLisa Franke\n\n";
		text += lineSpaceString + "\n\n" + LocaStringProvider.GetLocalizedString("credits_15") + "\n\n\n\n\n\n\n" + spaceString;
		text += spaceString + LocaStringProvider.GetLocalizedString("credits_16") + lineSpaceString + "Unity 3D\n\n";
		text += spaceString + LocaStringProvider.GetLocalizedString("credits_17") + "\n\n\n\n\n\n\n\n\n\n\n";
		text += lineSpaceString + LocaStringProvider.GetLocalizedString("credits_18") + spaceString + "\nBen\nMia\nLeo\nIda\nEmma\nFinn\nLina Marie Sophie\nMilo";
		
		text = text.Replace("ü", "" + char.ConvertFromUtf32(252));
		m_textMesh.text = text;
	}

	void DetectFontSize(TextMesh tm) 
	{
		// The last underscore-separated part is parsed as an integer size and the part before it
		// as a float factor. A name ending in _1.5_20 gives 20 times 1.5, which is 30. Without a
		// readable factor the size alone is used, and without a readable size m_fontSize is left
		// unchanged.
		string[] splitFontName = tm.font.name.Split('_');
		int fSize = 0;
		float fOffset = 0.0f;
		
		if(int.TryParse(splitFontName [splitFontName.Length - 1], out fSize))
		{
			if(float.TryParse(splitFontName[splitFontName.Length - 2], out fOffset))
			{
				m_fontSize = fSize * fOffset;
			}
			else
			{
				Debug.LogWarning("Unable to parse font offset (second last parameter of font name: " + tm.font.name + ")");
				m_fontSize = fSize;
			}
		}
		else
		{
			Debug.LogError("Unable to parse font size (last parameter of font name: " + tm.font.name + ")");
		}
	}
}
