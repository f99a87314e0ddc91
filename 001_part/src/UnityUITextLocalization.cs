using UnityEngine;

using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UnityUITextLocalization : MonoBehaviour {
	public string textKey;
	
	void Start ()
	{
		Text cmp = GetComponent<Text>();
		// An empty serialized string is not null, so the label text is used as the key only when
		// textKey is null.
		if(textKey == null)
		{
			textKey = cmp.text;
		}
		cmp.text = LocaStringProvider.GetLocalizedString(textKey);
	}
}
