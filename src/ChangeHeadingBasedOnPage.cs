/*
 * Keeps a set of Text fields showing a localized heading for the current page of a
 * HorizontalScrollSnap. Each page index selects a key from m_keysForPages, and the lookup reruns
 * whenever the snap reports a page change.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ChangeHeadingBasedOnPage : MonoBehaviour
{
	[SerializeField] private HorizontalScrollSnap m_horizontalScrollSnap = null;
	[SerializeField] private string[] m_keysForPages;
	[SerializeField] private Text[] m_textFields;

	private IEnumerator Start()
	{
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		// Hooked up after four frames, replacing any handler already set, then called once for the
		// starting page.
		m_horizontalScrollSnap.m_OnPageChange = PageUpdated;
		PageUpdated();
	}

	private void PageUpdated()
	{
		int pageIndex = m_horizontalScrollSnap.CurrentScreen();
		// Pages without a key leave the heading unchanged.
		if ( pageIndex >= m_keysForPages.Length || pageIndex < 0 )
		{
			return;
		}
		string newContent = LocaStringProvider.GetLocalizedString(m_keysForPages[pageIndex]);
		// Only the first field is compared, so m_textFields must not be empty.
		if ( newContent != m_textFields[0].text )
		{
			for( int i=0; i<m_textFields.Length; i++ )
			{
				m_textFields[i].text = newContent;
			}
		}
	}
}
