using UnityEngine;

public class SimpleAnimations : MonoBehaviour
{
	public static void Bounce(Transform target, float duration, int count) { }
	public static void PloppIn(Transform target, float duration) { }
}
