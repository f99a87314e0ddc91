using UnityEngine;

/// <summary>
/// Covers the stage on its own layer, which the main raycast skips. In the Overview state it takes
/// a tap itself and returns to the stage at the tapped point.
/// </summary>
public class InteractorOverviewArea : Interactor
{
	private const int c_defaultLayer = 8;

	private static InteractorOverviewArea s_instance;

	private bool m_pressed = false;
	private Vector3 m_pressPosition;

	public static int GetLayer
	{
		get { return s_instance != null ? s_instance.gameObject.layer : c_defaultLayer; }
	}

	public static void EnableArea()
	{
		if (s_instance != null) s_instance.collider.enabled = true;
	}

	public static void DisableArea()
	{
		if (s_instance != null) s_instance.collider.enabled = false;
	}

	void Awake()
	{
		s_instance = this;
		// The Default layer must stay in the main raycast, so the area never uses it.
		if (gameObject.layer == 0) gameObject.layer = c_defaultLayer;
		collider.enabled = false;
	}

	void OnDestroy()
	{
		if (s_instance == this) s_instance = null;
	}

	void Update()
	{
		if (GameManager.GetInstance == null || GameManager.GetInstance.GameState != GameManager.GameStates.Overview)
		{
			m_pressed = false;
			return;
		}

		Vector3 position;
		bool pressed, released;
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			position = touch.position;
			pressed = touch.phase == TouchPhase.Began;
			released = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
		}
		else
		{
			position = Input.mousePosition;
			pressed = Input.GetMouseButtonDown(0);
			released = Input.GetMouseButtonUp(0);
		}

		if (pressed)
		{
			m_pressed = true;
			m_pressPosition = position;
			return;
		}
		if (!m_pressed) return;

		// A press that moves further than a drag threshold is no tap.
		float minimumDrag = InputManager.GetInstance().m_minimumDrag;
		if (Mathf.Abs(position.x - m_pressPosition.x) > minimumDrag || Mathf.Abs(position.y - m_pressPosition.y) > minimumDrag)
		{
			m_pressed = false;
		}
		else if (released)
		{
			m_pressed = false;
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(position), out hit, 10000, 1 << gameObject.layer))
			{
				GameManager.GetInstance.ReturnFromOverview(hit.point.x, hit.point.y);
			}
		}
	}
}
