using UnityEngine;

/// <summary>
/// Sways its transform around the local start position with a small sine motion whose weight
/// can be faded out and in.
/// </summary>
public class ProceduralIdleAnimation : MonoBehaviour
{
	public Vector3 m_amplitude = new Vector3(0.05f, 0.05f, 0.0f);
	public float m_frequency = 0.2f;

	private Vector3 m_startPosition;
	private float m_weight = 1.0f;
	private float m_targetWeight = 1.0f;
	private float m_fadeSpeed;

	void Awake()
	{
		m_startPosition = transform.localPosition;
	}

	void Update()
	{
		m_weight = Mathf.MoveTowards(m_weight, m_targetWeight, m_fadeSpeed * Time.deltaTime);
		// x and y run at different rates so the sway does not trace a straight line.
		float phase = Time.time * m_frequency * 2.0f * Mathf.PI;
		Vector3 sway = new Vector3(Mathf.Sin(phase), Mathf.Sin(phase * 1.3f), Mathf.Sin(phase * 0.7f));
		transform.localPosition = m_startPosition + Vector3.Scale(m_amplitude, sway) * m_weight;
	}

	public void FadeOutAnimation(float fadeTime)
	{
		Fade(0.0f, fadeTime);
	}

	public void FadeInAnimation(float fadeTime)
	{
		Fade(1.0f, fadeTime);
	}

	private void Fade(float target, float fadeTime)
	{
		m_targetWeight = target;
		if (fadeTime <= 0.0f)
			m_weight = target;
		else
			m_fadeSpeed = Mathf.Abs(target - m_weight) / fadeTime;
	}
}
