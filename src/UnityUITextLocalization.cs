using UnityEngine;

using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UnityUITextLocalization : MonoBehaviour {
	public string textKey;
	
	void Start ()
	{
		Text cmp = GetComponent<Text>();
		// Without a key (an empty serialized string too) the label text is the key.
		if(string.IsNullOrEmpty(textKey))
		{
			textKey = cmp.text;
		}
		cmp.text = LocaStringProvider.GetLocalizedString(textKey);
	}
}
