/*
 * Holds the GUI icon slots and lays them out. Awake configures the required slider and remembers
 * the first slot's local position, parent and layer. CreateSlots destroys the current slots and
 * builds the requested number from those values.
 */
using UnityEngine;

[RequireComponent(typeof(GUISlider))]
public class MiniGameGUIGroupInfo : MonoBehaviour
{
	public GameObject[] m_iconSlots;
	
	public int m_maxPerRow = 5;
	public float m_width = 10;
	public float m_height = 2;
	public float m_largeScale = 1;
	public float m_smallScale = 0.5f;
	
	public GUISlider m_guiSlider;
	private Vector3 m_firstPos;
	private Transform m_parent;
	private int m_layer;
	
	
	void Awake()
	{
		m_guiSlider = GetComponent<GUISlider>();
		m_guiSlider.m_useAutoHideTimeout = false;
		m_guiSlider.m_isCurrentlyVisible = false;
		m_guiSlider.m_partialAllowed = false;
		if(m_iconSlots[0] != null)
		{
			m_firstPos = m_iconSlots[0].transform.localPosition;
			m_parent = m_iconSlots[0].transform.parent;
			m_layer = m_iconSlots[0].layer;
		}
	}
	
	
	public void CreateSlots(int elementCount)
	{
		for(int i = 0; i < m_iconSlots.Length; i++)
		{
			GameObject.Destroy(m_iconSlots[i]);
		}
		
		m_iconSlots = new GameObject[elementCount];
		
		// Example with 5 per row, width 10 and height 2: 3 elements form one row, spaced 2 and
		// raised to 2.5 because there are fewer than five, at x 0, 2.5 and 5. Seven elements span
		// all width at 10/7 spacing, with y alternating 1 and -1.
		int rowCount = Mathf.CeilToInt((float)elementCount / (float)m_maxPerRow);
		float space = m_width / (rowCount > 1 ? elementCount : m_maxPerRow);
		float rowMargin = m_height;
		if(rowCount>1)
		{
			rowMargin = m_height / (rowCount-1);
		}
		float startY = ((rowCount-1)*rowMargin) * 0.5f;
		
		float scale = m_smallScale;
		if(elementCount < 5)
		{
			scale = m_largeScale;
			space *= 1.25f;
		}
		
		int newRowIndex = 0;
		for(int i = 0; i < elementCount; i++)
		{
			if(i == m_maxPerRow)
			{
				newRowIndex++;
			}
			
			float posX = (rowCount>1 ? i : i % m_maxPerRow) * space;
			float posY = startY - (rowCount>1 ? (i % 2) * rowMargin : 0);
			
			
			GameObject iconSlot = new GameObject("iconSlot"+i);
			iconSlot.transform.parent = m_parent;
			iconSlot.transform.localPosition = m_firstPos + new Vector3(posX, posY, 0);
			iconSlot.layer = m_layer;
			iconSlot.transform.localScale = Vector3.one*scale;
			
			m_iconSlots[i] = iconSlot;
		}
	}
}
