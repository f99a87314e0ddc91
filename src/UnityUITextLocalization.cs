using UnityEngine;

using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UnityUITextLocalization : MonoBehaviour {
	public string textKey;
	
	void Start ()
	{
		Text label = GetComponent<Text>();
		// Without a key (an empty serialized string too) the label text is the key.
		if(string.IsNullOrEmpty(textKey))
		{
			textKey = label.text;
		}
		label.text = LocaStringProvider.GetLocalizedString(textKey);
	}
}
