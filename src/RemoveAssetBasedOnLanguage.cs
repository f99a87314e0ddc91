/*
 * Keeps this object when the current language is in m_allowedLanguages and removes only this
 * component. Otherwise, including when the list is empty, it destroys the whole object.
 */
using UnityEngine;

public class RemoveAssetBasedOnLanguage : MonoBehaviour 
{
	public LocaLanguage[] m_allowedLanguages;
	
	private void Start()
	{
		int lang = LocaStringProvider.GetCurrentLanguage.languageIndex;
		
		for(int i = 0; i < m_allowedLanguages.Length; i++)
		{
			if(lang == m_allowedLanguages[i].languageIndex)
			{
				Destroy(this);
				return;
			}
		}
		
		Destroy(gameObject);
	}
}
