using UnityEngine;

/// <summary>
/// Scrolls the main camera in x/y by screen drags, with inertia, inside bounds; past a bound the
/// camera overshoots like rubber (shown by the RubberBorderVisualizer) and springs back on
/// release. A pinch moves the camera along z by an offset from its base z.
/// </summary>
public class CameraScrolling : MonoBehaviour
{
	// bounds of the camera position
	public float m_minX = -10.0f;
	public float m_maxX = 10.0f;
	public float m_minY = -5.0f;
	public float m_maxY = 5.0f;
	// world units the camera moves for a drag over the whole screen width
	public float m_dragScale = 20.0f;
	public float m_inertiaDamping = 4.0f;
	public float m_rubberStrength = 8.0f;
	public float m_maxOvershoot = 2.0f;
	public float m_pinchSpeed = 20.0f;
	public float m_minPinchOffset = -5.0f;
	public float m_maxPinchOffset = 5.0f;

	private RubberBorderVisualizer m_visualizer;
	private Vector2 m_velocity;
	private bool m_pressed;
	private float m_pinchOffset;
	private float m_baseZ;
	// Set in path mode (BlendCameraAnimation): the path animator moves the camera, even if
	// scrolling is switched on meanwhile.
	internal bool m_heldByPath;

	void Awake()
	{
		m_visualizer = GetComponent<RubberBorderVisualizer>();
		m_baseZ = transform.position.z;
	}

	void Start()
	{
		// the borders start hidden
		if (HasVisualizer())
			m_visualizer.AutoFadeOut();
	}

	public void InputPressed()
	{
		m_pressed = true;
		m_velocity = Vector2.zero;
		if (HasVisualizer())
			m_visualizer.StopAutoFadeOut();
	}

	public void InputReleased()
	{
		m_pressed = false;
		if (HasVisualizer())
			m_visualizer.AutoFadeOut();
	}

	public void InputDrag(float dX, float dY)
	{
		// InputManager passes drags and pinches also while scrolling is off (menu, overview).
		if (!enabled || m_heldByPath)
			return;
		// The camera moves against the finger, so the picture follows it.
		Vector3 pos = transform.position;
		float moveX = RubberMove(pos.x, -dX * m_dragScale, m_minX, m_maxX);
		float moveY = RubberMove(pos.y, -dY * m_dragScale, m_minY, m_maxY);
		pos.x = Mathf.Clamp(pos.x + moveX, m_minX - m_maxOvershoot, m_maxX + m_maxOvershoot);
		pos.y = Mathf.Clamp(pos.y + moveY, m_minY - m_maxOvershoot, m_maxY + m_maxOvershoot);
		transform.position = pos;
		if (Time.deltaTime > 0.0f)
			m_velocity = new Vector2(moveX, moveY) / Time.deltaTime;
		// The visualizer takes the drag in the camera's direction.
		if (HasVisualizer() && IsOutside(pos))
			m_visualizer.UpdateDrag(-dX, -dY);
	}

	public void InputPinch(float delta)
	{
		if (!enabled || m_heldByPath)
			return;
		m_pinchOffset = Mathf.Clamp(m_pinchOffset + delta * m_pinchSpeed, m_minPinchOffset, m_maxPinchOffset);
		Vector3 pos = transform.position;
		pos.z = m_baseZ + m_pinchOffset;
		transform.position = pos;
	}

	public float GetPinchOffset()
	{
		return m_pinchOffset;
	}

	public void UpdateCameraSpeed()
	{
		m_velocity = Vector2.Lerp(m_velocity, Vector2.zero, m_inertiaDamping * Time.deltaTime);
	}

	public void UpdateCameraPosition()
	{
		if (m_heldByPath)
			return;
		Vector3 pos = transform.position;
		if (!m_pressed)
		{
			pos.x = SpringBack(pos.x + m_velocity.x * Time.deltaTime, m_minX, m_maxX, ref m_velocity.x);
			pos.y = SpringBack(pos.y + m_velocity.y * Time.deltaTime, m_minY, m_maxY, ref m_velocity.y);
			transform.position = pos;
		}
		// While the finger holds the camera the borders show its overshoot; after the release
		// AutoFadeOut takes them away.
		else if (HasVisualizer())
		{
			m_visualizer.UpdateBorder(Overshoot(m_minX - pos.x), Overshoot(pos.x - m_maxX),
			                          Overshoot(pos.y - m_maxY), Overshoot(m_minY - pos.y));
		}
	}

	public void ResetDynamicParameters(bool resetZ)
	{
		m_velocity = Vector2.zero;
		// DisableInput drops the fingers without a release.
		m_pressed = false;
		if (resetZ)
			m_pinchOffset = 0.0f;
		m_baseZ = transform.position.z - m_pinchOffset;
	}

	/// <summary>
	/// A move further out of bounds shrinks the further out the camera already is.
	/// </summary>
	private float RubberMove(float pos, float move, float min, float max)
	{
		if ((pos < min && move < 0.0f) || (pos > max && move > 0.0f))
		{
			float over = pos < min ? min - pos : pos - max;
			move *= 1.0f - Mathf.Clamp01(over / m_maxOvershoot);
		}
		return move;
	}

	/// <summary>
	/// Outside the bounds the inertia stops and the camera is pulled back like a spring.
	/// </summary>
	private float SpringBack(float pos, float min, float max, ref float velocity)
	{
		if (pos >= min && pos <= max)
			return pos;
		velocity = 0.0f;
		float bound = pos < min ? min : max;
		pos = Mathf.Lerp(pos, bound, m_rubberStrength * Time.deltaTime);
		if (Mathf.Abs(pos - bound) < 0.001f)
			pos = bound;
		return pos;
	}

	private float Overshoot(float distance)
	{
		return Mathf.Clamp01(distance / m_maxOvershoot);
	}

	private bool IsOutside(Vector3 pos)
	{
		return pos.x < m_minX || pos.x > m_maxX || pos.y < m_minY || pos.y > m_maxY;
	}

	private bool HasVisualizer()
	{
		return m_visualizer != null && m_visualizer.enabled;
	}
}
