/*
 * Loads a language-specific texture from Resources onto a renderer at start. If that fails it
 * falls back to English, and then to a 1x1 magenta texture. The file name carries an _XX token
 * that is replaced by the language token.
 */
using UnityEngine;

public class LocalizedTextureLoader : MonoBehaviour {
	static private string s_resourcePath = "Textures/";
	public Renderer m_targetRenderer;
	public string m_name = "filename_XX";

	void Start()
	{
		LoadTexture2D(m_name, LocaStringProvider.GetCurrentLanguage);
	}
	
	void LoadTexture2D(string baseName, LocaLanguage language)
	{
		if(m_targetRenderer != null )
		{
			Texture2D tex;
			// The language is converted to LocaLanguageShort, and the name of that value is used
			// as the token.
			string langString = ((LocaLanguageShort)language).ToString();
			tex = LoadTexture(baseName, langString);
			if(tex == null)
			{
				//fallback to English
				tex = LoadTexture(baseName, "en");
				if(tex == null)
				{
					tex = new Texture2D(1, 1);
					tex.SetPixel(0,0, new Color(1,0,1,1));
					tex.Apply();
					tex.hideFlags = HideFlags.DontSave;
					Debug.LogError("Error loading localized texture file (" + langString + " & en): " + m_name);
				}
			}
			// Renderer.material gives this renderer its own material instance, so other renderers
			// keep their texture.
			m_targetRenderer.material.mainTexture = tex;
			m_targetRenderer.material.hideFlags = HideFlags.DontSave;
		}
	}

	Texture2D LoadTexture(string baseName, string langToken)
	{
		// Every "_XX" is replaced; with a token "de", "filename_XX" loads "Textures/filename_de".
		string fileName = baseName.Replace("_XX", "_" + langToken);
		return Resources.Load(s_resourcePath + fileName, typeof(Texture2D)) as Texture2D;
	}
}
