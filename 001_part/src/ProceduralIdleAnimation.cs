using UnityEngine;

public class ProceduralIdleAnimation : MonoBehaviour
{
	public void FadeOutAnimation(float fadeTime) { }
	public void FadeInAnimation(float fadeTime) { }
}
