using System.Collections;
using UnityEngine;

/// <summary>
/// Scale animations run by a component added to the target, which removes itself when done. A new
/// animation on the same target replaces the running one, starting from its original scale.
/// </summary>
public class SimpleAnimations : MonoBehaviour
{
	private const float c_bounceAmount = 0.25f;
	private const float c_overshoot = 1.7f;

	private Vector3 m_originalScale;
	private bool m_done = false;

	public static void Bounce(Transform target, float duration, int count)
	{
		SimpleAnimations anim = Prepare(target);
		if (anim != null) anim.StartCoroutine(anim.BounceSequence(duration, count));
	}

	public static void PloppIn(Transform target, float duration)
	{
		SimpleAnimations anim = Prepare(target);
		if (anim != null) anim.StartCoroutine(anim.PloppInSequence(duration));
	}

	private static SimpleAnimations Prepare(Transform target)
	{
		// Coroutines cannot run on an inactive object, so it is left as it is.
		if (!target.gameObject.activeInHierarchy) return null;
		foreach (SimpleAnimations running in target.GetComponents<SimpleAnimations>())
		{
			if (!running.m_done)
			{
				running.StopAllCoroutines();
				target.localScale = running.m_originalScale;
				return running;
			}
		}
		SimpleAnimations anim = target.gameObject.AddComponent<SimpleAnimations>();
		anim.m_originalScale = target.localScale;
		return anim;
	}

	private IEnumerator BounceSequence(float duration, int count)
	{
		for (float time = 0f; time < duration; time += Time.deltaTime)
		{
			// One bump up and back per count.
			float bump = Mathf.Abs(Mathf.Sin(Mathf.PI * count * time / duration));
			transform.localScale = m_originalScale * (1.0f + c_bounceAmount * bump);
			yield return null;
		}
		Finish();
	}

	private IEnumerator PloppInSequence(float duration)
	{
		for (float time = 0f; time < duration; time += Time.deltaTime)
		{
			// Back-out easing: 0 at the start, about 10% over the original scale near the end.
			float p = time / duration - 1.0f;
			transform.localScale = m_originalScale * (1.0f + (c_overshoot + 1.0f) * p * p * p + c_overshoot * p * p);
			yield return null;
		}
		Finish();
	}

	private void Finish()
	{
		transform.localScale = m_originalScale;
		m_done = true;
		Destroy(this);
	}

	void OnDisable()
	{
		// Deactivation stops the coroutine, so the original scale is put back here.
		if (!m_done) Finish();
	}
}
