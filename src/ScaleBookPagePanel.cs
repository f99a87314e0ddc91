/*
 * Lays content pages side by side inside this panel two frames after start. The panel is widened
 * to one page width per page and shifted so the pages stay centered. Each page is reparented while
 * keeping its world position, moved right by its index times the page width, and reset to unit
 * scale.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ScaleBookPagePanel : MonoBehaviour
{
	public RectTransform[] m_contentPages;

	private IEnumerator Start()
	{
		yield return null;
		yield return null;

		RectTransform rTransform = GetComponent<RectTransform>();
		float pageWidth = rTransform.rect.width;
		rTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, pageWidth * m_contentPages.Length );
		// For example, 3 pages of width 800 make the panel 2400 wide and shift it by 800.
		float offset = pageWidth*(m_contentPages.Length-1)*0.5f; // also center with 3 pages
		if (m_contentPages.Length == 2) // hack: else only 1 page visible
			rTransform.anchoredPosition = new Vector2 (offset, 0);
		else 
			rTransform.Translate(offset, 0, 0);

		for( int i=0; i<m_contentPages.Length; i++ )
		{
			m_contentPages[i].SetParent(rTransform, true);
			m_contentPages[i].anchoredPosition += new Vector2(pageWidth*i, 0);
			m_contentPages[i].localScale = Vector3.one;
		}
	}
}
