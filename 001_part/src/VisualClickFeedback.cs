using UnityEngine;

public class VisualClickFeedback : MonoBehaviour
{
	public static void Clicked(float screenX, float screenY) { }
}
