/*
 * Counts the texture formats used by scene renderers and lists them on screen. CheckTextures
 * rebuilds a map from format name to count, using each renderer's main texture and its _AlphaTex
 * texture. OnGUI draws one row per format, in red when the name contains one of four compression
 * tags, and a button reruns the check.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuntimeTextureCheck : MonoBehaviour
{
	string m_result = string.Empty;
	
	Dictionary<string, int> m_formatCount;
	
	void Awake ()
	{
		// Runs in Awake so that m_formatCount exists before the first OnGUI call enumerates it.
		CheckTextures();	
	}
	
	void OnGUI ()
	{
		GUI.Box(new Rect(5f, 5f, 400f, 400f), string.Empty);
		
		if ( GUI.Button(new Rect(10f, 10f, 200f, 40f), "Check") )
		{
			CheckTextures();
		}
		
		
		Dictionary<string, int>.Enumerator formatEnumerator = m_formatCount.GetEnumerator();
		
		int i = 0;
		while( formatEnumerator.MoveNext() )
		{
			if (
			formatEnumerator.Current.Key.Contains("DXT5")
			|| formatEnumerator.Current.Key.Contains("PVRTC")
			|| formatEnumerator.Current.Key.Contains("ATC")
			|| formatEnumerator.Current.Key.Contains("ETC"))
			{
				GUI.color = Color.red;
			}
			else
			{
				GUI.color = Color.white;
			}
			// Rows sit 20 pixels apart from y = 55, so the third format is drawn at y = 95.
			GUI.Label(new Rect(10f, 55 + (i* 20), 390f, 20f), formatEnumerator.Current.Key + ": " + formatEnumerator.Current.Value + "\n");
			i++;
		}
		GUI.color = Color.white;
	}
	
	void CheckTextures()
	{
		// A fresh map on each run keeps counts from adding up across clicks.
		m_formatCount = new Dictionary<string, int>();
		Object[] renderers = FindSceneObjectsOfType(typeof(Renderer));
		
		for(int i=0; i<renderers.Length; ++i)
		{
			if(renderers[i] != null && ((Renderer)renderers[i]).sharedMaterial != null)
			{
				// Counts the main texture's format.
				CheckTextureFormat(((Renderer)renderers[i]).sharedMaterial.mainTexture);
				// Materials without an _AlphaTex texture pass null, which CheckTextureFormat
				// ignores.
				CheckTextureFormat(((Renderer)renderers[i]).sharedMaterial.GetTexture("_AlphaTex"));
			}
		}
	}
	
	void CheckTextureFormat(Texture tex)
	{
		if(tex == null)
			return;
		
		Texture2D t = null;
		
		try{
            // The cast fails for textures that are not Texture2D; the empty catch then leaves t
            // null, and the texture is skipped.
            t = (Texture2D)tex;
        }catch{}
		
		if(t != null)
		{
			int count = 0;
			string formatString = t.format.ToString();
			// An enum value with no name prints as its number; this one is relabelled in the next
			// line.
			if(formatString == "13")
				formatString = "RGBA16";
			
			if(m_formatCount.ContainsKey(formatString))
			{
				count = m_formatCount[formatString];
				m_formatCount.Remove(formatString);
			}
			
			count++;
			// The count is removed and added back one higher: the first time a format is seen, 0
			// becomes 1, and the next time, 1 becomes 2.
			m_formatCount.Add(formatString, count);
		}
	}
}
