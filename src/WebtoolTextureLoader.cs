/*
 * Downloads an image for each configured entry and shows it on that entry's renderer material.
 * Start calls ReloadTexture per index, which puts a fresh placeholder texture on the material,
 * opens a WWW request and starts a coroutine. The coroutine waits for the request, then copies the
 * image into that same texture. OnGUI meanwhile lists each request's progress and error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebToolTextureLoader : MonoBehaviour 
{
	public WebToolTexture[] m_webTextures;
    public bool m_displayLoadingStatus = true;
	
	// Use this for initialization
	void Start () 
	{
		for(int i=0;i<m_webTextures.Length;i++)
		{
			ReloadTexture(i);
		}
	}
	
	
	void ReloadTexture(int i)
	{
		m_webTextures[i].m_material.renderer.material.mainTexture = null;
		m_webTextures[i].m_material.renderer.material.mainTexture = new Texture2D(2, 2, TextureFormat.DXT5, false);
		
		m_webTextures[i].m_material.renderer.material.mainTexture.hideFlags = HideFlags.HideAndDontSave;
		
		m_webTextures[i].m_www = new WWW(m_webTextures[i].m_imageUrl);
		
		StartCoroutine(WaitForTextureLoad(i));
	}

	IEnumerator WaitForTextureLoad(int i)
	{
        Debug.Log("Start loading " + i);
        
		yield return m_webTextures[i].m_www;

		m_webTextures[i].m_www.LoadImageIntoTexture(m_webTextures[i].m_material.renderer.material.mainTexture as Texture2D);
        Debug.Log("Done (" + i + ")");

    }

    void OnGUI()
    {
        Helper.MarkGUIActive(this);
        if (m_displayLoadingStatus)
        {
            // The box sits at the bottom-left and is 25 pixels tall per entry plus 10; with 3
            // entries it is 85 high, starting 90 above the bottom.
            GUI.Box(new Rect(5, Screen.height - 25 * m_webTextures.Length - 15, 200, 25 * m_webTextures.Length + 10), string.Empty);
            GUI.color = Color.white;
            for (int i = 0; i < m_webTextures.Length; i++)
            {
                GUI.Label(new Rect(10, Screen.height - 25 * m_webTextures.Length - 10 + 25 * i, 500, 25), m_webTextures[i].m_material.gameObject.name + ": " + m_webTextures[i].m_www.progress * 100f + "% " + m_webTextures[i].m_www.error);
            }
            GUI.color = Color.white;
        }
    }
}
