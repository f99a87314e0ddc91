using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the credits root (inactive at start) at its start position and scrolls it up until the
/// scroll distance is done, then switches it off again.
/// </summary>
public class CreditsAnimator : MonoBehaviour
{
	public GameObject m_credits;
	public float m_scrollSpeed = 1f;
	public float m_scrollDistance = 30f;

	private Vector3 m_startPosition;

	void Awake()
	{
		if (m_credits != null)
			m_startPosition = m_credits.transform.localPosition;
	}

	public void StartCredits()
	{
		if (m_credits == null)
		{
			Debug.LogError("No credits assigned", this);
			return;
		}
		StopCoroutine("ScrollCredits");
		StartCoroutine("ScrollCredits");
	}

	IEnumerator ScrollCredits()
	{
		Debug.Log("Credits started");
		m_credits.transform.localPosition = m_startPosition;
		m_credits.SetActive(true);
		float distance = 0f;
		while (distance < m_scrollDistance)
		{
			yield return null;
			distance = Mathf.Min(m_scrollDistance, distance + m_scrollSpeed * Time.deltaTime);
			m_credits.transform.localPosition = m_startPosition + Vector3.up * distance;
		}
		m_credits.SetActive(false);
		Debug.Log("Credits ended");
	}

	// Leaving the map stops the scrolling, so the credits are switched off with it.
	void OnDisable()
	{
		if (m_credits != null)
			m_credits.SetActive(false);
	}
}
