/*
 * Loads a text asset into this object's TextMesh and applies the credits font class. Key presses
 * then change the font size and style.
 */
using UnityEngine;

public class SetTextTester : MonoBehaviour
{
	TextMesh m_textMesh;
	public TextAsset m_textSource;
	
	void Start ()
	{
		Debug.LogError("ACTIVE???", this);
		// Requires a TextMesh on this object and an assigned m_textSource.
		m_textMesh = this.GetComponent<TextMesh>();
		m_textMesh.text = m_textSource.text;
		
		SetFont();
	}
	
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Plus))
		{
			// Each press changes the size by 10; no lower or upper limit is enforced here.
			m_textMesh.fontSize += 10;
		}
		
		if (Input.GetKeyDown (KeyCode.Minus))
		{
			m_textMesh.fontSize -= 10;
		}
		
		if (Input.GetKeyDown (KeyCode.A))
		{
			m_textMesh.fontStyle = FontStyle.Bold;
		}
	}
	void SetFont ()
	{
		FontManager.SetFont (ref m_textMesh, FontManager.FontClass.Credits);
	}
}
