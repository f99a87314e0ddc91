using UnityEngine;

public class TextMeshContentSelector : MonoBehaviour
{
    public FontManager.FontClass m_fontClass;
    public float m_fontSize;
    public string m_stringID;
    public float m_customOffsetScaleFactor = 1;

    public bool m_isInitializedManually;

    private Vector3 m_localPos;

    private void Awake()
    {
        // The starting position is stored so that repeated Initialize calls apply the offset to
        // the base position, not on top of earlier offsets.
        m_localPos = transform.localPosition;
    }

    public void Initialize(string stringID)
    {
        // This is set first so that Start does not initialize again and overwrite a string set
        // through code.
        m_isInitializedManually = true;
        TextMesh textMesh = GetComponent<TextMesh>();

        if (textMesh != null)
        {
            textMesh.text = LocaStringProvider.GetLocalizedString(stringID);
            // You should always use font classes, so you have a centerlized unified style for texts
            FontManager.SetFont(ref textMesh, m_fontClass);
            DetectFontSize(textMesh);


            // The offset is a fixed 0.1 whenever any font size was detected, and 0 otherwise; the
            // size value itself is not used.
            float offset = m_fontSize == 0 ? 0 : 0.1f;
            offset *= m_customOffsetScaleFactor;
            // if the newly assigned font has a different size (which is the case surprisingly often)
            // we update the offset here. 
            transform.localPosition = m_localPos + Vector3.up * offset;


        }
        else
        {
            Debug.LogError("Cannot set text & font: no TextMesh found!", this);
        }
    }

    void DetectFontSize(TextMesh tm)
    {
        // Parse the font size from the font name, we don't use 
        // TextMesh.fontSize since a changed font size doesn't scale the text mesh itself
        // which is somewhat problematic.
        string[] fontParams = tm.font.name.Split('_');
        int fontSize = 0;
        float fontSizeMod = 0;
        // The name is expected to end in "_modifier_size"; e.g. "Font_1.5_20" gives 20 * 1.5 = 30.
        // With only one part there is no modifier.
        if (int.TryParse(fontParams[fontParams.Length - 1], out fontSize))
        {
            if (fontParams.Length > 1 && float.TryParse(fontParams[fontParams.Length - 2], out fontSizeMod))
            {
                m_fontSize = fontSize * fontSizeMod;
            }
            else
            {
                Debug.LogWarning("Unable to parse font offset (second last parameter of font name: " + tm.font.name + ")");
                m_fontSize = fontSize;
            }
        }
        else
        {
            // On failure, m_fontSize keeps its previous value.
            Debug.LogError("Unable to parse font size (last parameter of font name: " + tm.font.name + ")");
        }

    }
    private  void Start()
    {
        // Objects set up from code call Initialize before Start; all others use the string ID set
        // on the component.
        if (!m_isInitializedManually)
        {
            Initialize(m_stringID);
        }
    }

}
