// Plugin stand-in for the sprite/GUI package's PackedSprite: playing an animation is logged.
using UnityEngine;

public class PackedSprite : MonoBehaviour
{
	public string[] m_animations;

	public void PlayAnim(int index)
	{
		string anim = m_animations != null && index >= 0 && index < m_animations.Length ? m_animations[index] : index.ToString();
		Engine.Effect("sprite animation " + anim + " on " + gameObject.name);
	}
}
