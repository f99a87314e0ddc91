using UnityEngine;
using System.Collections;

/// <summary>
/// A sliding GUI part of an ingame stage. It moves between three local positions: shown (where it
/// sits in the scene), partial (collapsed, only the arrow visible) and hidden (off-screen).
/// </summary>
public class GUISlider : MonoBehaviour
{
	private enum SliderState
	{
		Hidden,
		Partial,
		Shown
	}

	public bool m_isCurrentlyVisible = true;
	public bool m_useAutoHideTimeout = true;
	public bool m_partialAllowed = true;

	public Vector3 m_partialOffset;
	public Vector3 m_hiddenOffset;
	public float m_slideTime = 0.25f;
	public float m_autoHideTimeout = 5f;

	private bool m_initialized = false;
	private bool m_active = true;
	private bool m_moving = false;
	private SliderState m_state = SliderState.Shown;
	private Vector3 m_shownPosition;
	private float m_autoHideTime;

	public bool IsTransitionActive { get { return m_moving; } }

	void Awake()
	{
		StageIngame.RegisterGUISlider(this);
	}

	public void Initialize()
	{
		if (m_initialized)
			return;
		m_initialized = true;
		m_shownPosition = transform.localPosition;
		// The minigame banner (the group info's slider) stays down until a game activates it.
		if (GetComponent<MiniGameGUIGroupInfo>() != null)
			m_active = false;
		m_state = SliderState.Hidden;
		transform.localPosition = GetPosition(SliderState.Hidden);
		// Nothing else shows the GUI when a stage is entered, so it slides in from hidden.
		EnableGUI(false);
	}

	public void EnableGUI(bool force)
	{
		if (!m_initialized || !m_active)
			return;
		if (force || m_isCurrentlyVisible || !m_partialAllowed)
			MoveTo(SliderState.Shown);
		else
			MoveTo(SliderState.Partial);
	}

	public void DisableGUI(bool rollIn)
	{
		if (!m_initialized)
			return;
		MoveTo(rollIn && m_partialAllowed ? SliderState.Partial : SliderState.Hidden);
	}

	public void ActivateSlider()
	{
		m_active = true;
	}

	public void DeactivateSlider()
	{
		m_active = false;
	}

	public void OnArrowButton()
	{
		if (!m_initialized || m_moving || !m_partialAllowed || m_state == SliderState.Hidden)
			return;
		Collapse(m_state == SliderState.Shown);
	}

	private void Collapse(bool collapse)
	{
		m_isCurrentlyVisible = !collapse;
		MoveTo(collapse ? SliderState.Partial : SliderState.Shown);
		StageIngame.UpdatetGUIAreas(collapse);
	}

	// The timeout only runs while the player is in the stage.
	void Update()
	{
		if (GameManager.GetInstance.GameState != GameManager.GameStates.Stage)
			m_autoHideTime = Time.time + m_autoHideTimeout;
		else if (m_useAutoHideTimeout && m_partialAllowed && m_state == SliderState.Shown && !m_moving && Time.time >= m_autoHideTime)
			Collapse(true);
	}

	void OnDisable()
	{
		m_moving = false;
	}

	private Vector3 GetPosition(SliderState state)
	{
		if (state == SliderState.Partial)
			return m_shownPosition + m_partialOffset;
		if (state == SliderState.Hidden)
			return m_shownPosition + m_hiddenOffset;
		return m_shownPosition;
	}

	private void MoveTo(SliderState state)
	{
		StopCoroutine("Slide");
		m_moving = false;
		m_state = state;
		if (state == SliderState.Shown)
			m_autoHideTime = Time.time + m_slideTime + m_autoHideTimeout;
		Vector3 target = GetPosition(state);
		if (transform.localPosition == target)
			return;
		if (!gameObject.activeInHierarchy)
		{
			transform.localPosition = target;
			return;
		}
		StartCoroutine("Slide", target);
	}

	IEnumerator Slide(Vector3 target)
	{
		m_moving = true;
		Vector3 start = transform.localPosition;
		float time = 0f;
		while (time < m_slideTime)
		{
			time += Time.deltaTime;
			transform.localPosition = Vector3.Lerp(start, target, time / m_slideTime);
			yield return null;
		}
		transform.localPosition = target;
		m_moving = false;
	}
}
