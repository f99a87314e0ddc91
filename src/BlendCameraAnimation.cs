using UnityEngine;

/// <summary>
/// Decides who moves the main camera: the path animator (path mode) or CameraScrolling (dynamic
/// mode). While this component is disabled the animator does not move the camera either.
/// </summary>
public class BlendCameraAnimation : MonoBehaviour
{
	[SerializeField] private float m_blendTime = 0.5f;

	private bool m_dynamic;
	private bool m_blendNextMove;

	public void SetPath()
	{
		m_dynamic = false;
		m_blendNextMove = false;
		CameraScrolling cs = GetScrolling();
		if (cs != null)
		{
			cs.enabled = false;
			cs.m_heldByPath = true;
		}
	}

	public void SetDynamic()
	{
		m_dynamic = true;
		m_blendNextMove = false;
		iTweenCameraAnimator animator = GetComponent<iTweenCameraAnimator>();
		if (animator != null)
			animator.StopMove();
		// Whether the scroller runs is up to InputManager; it only takes over the current pose.
		CameraScrolling cs = GetScrolling();
		if (cs != null)
		{
			cs.m_heldByPath = false;
			cs.ResetDynamicParameters(false);
		}
	}

	/// <summary>
	/// Path mode, but the next path move starts from the camera's current pose and blends in.
	/// </summary>
	public void BlendPath()
	{
		SetPath();
		m_blendNextMove = true;
	}

	internal bool AllowsPathMove
	{
		get { return enabled && !m_dynamic; }
	}

	/// <summary>
	/// Blend time for the move that starts now (0: none); a blend request is used once.
	/// </summary>
	internal float TakeBlendTime()
	{
		float time = m_blendNextMove ? m_blendTime : 0.0f;
		m_blendNextMove = false;
		return time;
	}

	private static CameraScrolling GetScrolling()
	{
		if (Camera.main == null)
			return null;
		return Camera.main.GetComponent<CameraScrolling>();
	}
}
