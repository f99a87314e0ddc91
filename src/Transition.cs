/*
 * Awake remembers the parent, builds frozen states for both clips and resets through Remove. A
 * transition prepares the enter state, drives it with SetProgress, then PlayLeaveAnimation runs
 * the leave state at speed 1 or -1. The visual is faded by the Fade coroutine, started by name so
 * Unhide, Hide and Remove can stop it. StoreTransform and RestoreTransform keep the world pose
 * across PreventRemoval and ParentToMenuGroup.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The transition shown while the stage changes. It plays an enter and a leave animation the way
/// AnimTest does (states frozen at speed 0 and moved by normalizedTime) and shows its visual child
/// with a fade.
/// </summary>
public class Transition : MonoBehaviour
{
	public AnimationClip m_enterAnimation;
	public bool m_reverseEnterAnimation;
	public AnimationClip m_leaveAnimation;
	public bool m_reverseLeaveAnimation;
	public AudioClip m_leaveClip;
	public GameObject m_visual;

	private Animation m_animation;
	private AnimationState m_enterAnimState;
	private AnimationState m_leaveAnimState;
	private Transform m_menuParent;
	private float m_alpha;

	private Vector3 m_storedPosition;
	private Quaternion m_storedRotation;
	private Vector3 m_storedScale;

	public float GetEnterAnimLength { get { return m_enterAnimation != null ? m_enterAnimation.length : 0f; } }
	public float GetLeaveAnimLength { get { return m_leaveAnimation != null ? m_leaveAnimation.length : 0f; } }

	void Awake()
	{
		// Kept so ParentToMenuGroup can put the transition back under this parent after
		// PreventRemoval has detached it.
		m_menuParent = transform.parent;
		m_animation = GetComponent<Animation>();
		m_enterAnimState = GetState(m_enterAnimation);
		m_leaveAnimState = GetState(m_leaveAnimation);
		Remove();
	}

	private AnimationState GetState(AnimationClip clip)
	{
		if (m_animation == null || clip == null)
			return null;
		if (m_animation[clip.name] == null)
			m_animation.AddClip(clip, clip.name);
		AnimationState state = m_animation[clip.name];
		state.wrapMode = WrapMode.Once;
		// At speed 0 the state only moves when its normalizedTime is set, or when
		// PlayLeaveAnimation gives it a speed.
		state.speed = 0f;
		return state;
	}

	public void PrepareEnterAnimation()
	{
		SetState(m_leaveAnimState, false, false, 0f);
		SetState(m_enterAnimState, true, m_reverseEnterAnimation, 0f);
	}

	public void PrepareLeaveAnimation()
	{
		SetState(m_enterAnimState, false, false, 0f);
		SetState(m_leaveAnimState, true, m_reverseLeaveAnimation, 0f);
	}

	public void PlayLeaveAnimation()
	{
		SetState(m_enterAnimState, false, false, 0f);
		// A reversed leave clip starts at normalizedTime 1 and runs back to 0 at speed -1.
		SetState(m_leaveAnimState, true, m_reverseLeaveAnimation, m_reverseLeaveAnimation ? -1f : 1f);
		if (m_leaveAnimState != null)
			m_animation.Play(m_leaveAnimState.name);
		if (m_leaveClip != null)
			SoundManager.PlayClip(m_leaveClip);
	}

	// Reversed clips start at their end.
	private void SetState(AnimationState state, bool enabled, bool reverse, float speed)
	{
		if (state == null)
			return;
		state.enabled = enabled;
		state.normalizedTime = reverse ? 1f : 0f;
		state.speed = speed;
		m_animation.Sample();
	}

	public void Unhide(float fadeTime)
	{
		// Only this string form of StopCoroutine stops a coroutine that was started by name.
		StopCoroutine("Fade");
		if (m_visual != null)
			m_visual.SetActive(true);
		StartCoroutine("Fade", new Vector2(1f, fadeTime));
	}

	public void Hide(float fadeTime)
	{
		StopCoroutine("Fade");
		StartCoroutine("Fade", new Vector2(0f, fadeTime));
	}

	// target.x: alpha to reach, target.y: fade time; the visual is switched off at alpha 0.
	IEnumerator Fade(Vector2 target)
	{
		float start = m_alpha;
		float time = 0f;
		while (time < target.y)
		{
			time += Time.deltaTime;
			// Example: fading from 0 to 1 over 0.5 s gives alpha 0.5 after 0.25 s; a fade time of
			// 0 skips the loop and sets the target at once.
			SetAlpha(Mathf.Lerp(start, target.x, time / target.y));
			yield return null;
		}
		SetAlpha(target.x);
		if (m_alpha == 0f && m_visual != null)
			m_visual.SetActive(false);
	}

	// The visual shows the fade in its renderers' material colour alpha.
	private void SetAlpha(float alpha)
	{
		m_alpha = alpha;
		if (m_visual == null)
			return;
		foreach (Renderer r in m_visual.GetComponentsInChildren<Renderer>(true))
		{
			// Renderer.material gives each renderer its own material instance, so the shared
			// material keeps its colour.
			Color c = r.material.color;
			c.a = alpha;
			r.material.color = c;
		}
	}

	public void SetProgress(float progress, bool updateAnimation)
	{
		if (updateAnimation && m_enterAnimState != null)
		{
			m_enterAnimState.normalizedTime = progress;
			m_animation.Sample();
		}
	}

	public void PreventRemoval()
	{
		transform.parent = null;
	}

	public void ParentToMenuGroup()
	{
		transform.parent = m_menuParent;
	}

	public void Remove()
	{
		StopCoroutine("Fade");
		m_alpha = 0f;
		if (m_visual != null)
			m_visual.SetActive(false);
		if (m_animation != null)
			m_animation.Stop();
		// Leaves the enter state sampled at its start pose for the next transition.
		PrepareEnterAnimation();
	}

	public void StoreTransform()
	{
		m_storedPosition = transform.position;
		m_storedRotation = transform.rotation;
		m_storedScale = transform.lossyScale;
	}

	public void RestoreTransform()
	{
		transform.position = m_storedPosition;
		transform.rotation = m_storedRotation;
		Vector3 parentScale = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
		// The stored world scale is divided by the new parent's world scale; example: world scale
		// 2 under a parent of world scale 4 gives local scale 0.5.
		transform.localScale = new Vector3(m_storedScale.x / parentScale.x, m_storedScale.y / parentScale.y, m_storedScale.z / parentScale.z);
	}
}
