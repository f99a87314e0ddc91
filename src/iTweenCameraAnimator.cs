using UnityEngine;

/// <summary>
/// Moves the main camera along named paths (iTweenPath), turned toward the matching point of a
/// look-at path. Lives on the GameManager object; its BlendCameraAnimation decides when the
/// camera may be moved. The move is stepped in Update, which runs before the callers' coroutines
/// resume, so a move that ends in the frame their wait ends has reached its end pose.
/// </summary>
public class iTweenCameraAnimator : MonoBehaviour
{
	private static iTweenCameraAnimator s_instance;

	private BlendCameraAnimation m_blender;

	private bool m_moving;
	private Vector3[] m_path;
	private Vector3[] m_lookAtPath;
	private float m_fromPercent;
	private float m_toPercent;
	private bool m_straight;
	private AnimationCurve m_speedCurve;
	private float m_pinchOffsetStart;
	private float m_pinchOffsetEnd;
	private float m_startTime;
	private float m_endTime;
	private float m_blendTime;
	private Vector3 m_blendPosition;
	private Quaternion m_blendRotation;

	public static iTweenCameraAnimator GetInstance
	{
		get
		{
			if (s_instance == null)
				s_instance = FindObjectOfType(typeof(iTweenCameraAnimator)) as iTweenCameraAnimator;
			return s_instance;
		}
	}

	void Awake()
	{
		s_instance = this;
		m_blender = GetComponent<BlendCameraAnimation>();
	}

	void Update()
	{
		StepMove();
	}

	public void SetToPathStart(string pathName, string lookAtPathName, GameObject caller)
	{
		Vector3[] path = FindPath(pathName);
		Camera cam = Camera.main;
		// While the blender is off (the stage swap) the camera stays where the menu left it, so
		// CameraMenuPosition stores that pose.
		if (path == null || cam == null || (m_blender != null && !m_blender.enabled))
			return;
		cam.transform.position = path[0];
		Vector3[] lookAt = FindPath(lookAtPathName);
		if (lookAt != null)
			cam.transform.LookAt(lookAt[0]);
	}

	public void MoveOnPath(string pathName, string lookAtPathName, bool reverse, float time, GameObject caller,
	                       float pinchOffsetStart, float pinchOffsetEnd)
	{
		MoveOnPath(pathName, lookAtPathName, reverse, time, caller, pinchOffsetStart, pinchOffsetEnd,
		           null, 0.0f, 1.0f, Vector3.zero, Vector3.zero, false);
	}

	public void MoveOnPath(string pathName, string lookAtPathName, bool reverse, float time, GameObject caller,
	                       float pinchOffsetStart, float pinchOffsetEnd, AnimationCurve speedCurve,
	                       float pathStart, float pathEnd)
	{
		MoveOnPath(pathName, lookAtPathName, reverse, time, caller, pinchOffsetStart, pinchOffsetEnd,
		           speedCurve, pathStart, pathEnd, Vector3.zero, Vector3.zero, false);
	}

	public void MoveOnPath(string pathName, string lookAtPathName, bool reverse, float time, GameObject caller,
	                       float pinchOffsetStart, float pinchOffsetEnd, AnimationCurve speedCurve,
	                       float pathStart, float pathEnd, Vector3 startPoint, Vector3 endPoint)
	{
		MoveOnPath(pathName, lookAtPathName, reverse, time, caller, pinchOffsetStart, pinchOffsetEnd,
		           speedCurve, pathStart, pathEnd, startPoint, endPoint, false);
	}

	public void MoveOnPath(string pathName, string lookAtPathName, bool reverse, float time, GameObject caller,
	                       float pinchOffsetStart, float pinchOffsetEnd, AnimationCurve speedCurve,
	                       float pathStart, float pathEnd, Vector3 startPoint, Vector3 endPoint, bool onShortestPath)
	{
		Vector3[] path = FindPath(pathName);
		if (path == null)
			return;
		Vector3[] lookAt = FindPath(lookAtPathName);

		// Start, end and the path part count along the move, so reversed the start is the last
		// node. A given start or end point replaces x and y of that node; the look-at node moves
		// along, so the view keeps its direction.
		if (startPoint != Vector3.zero)
			MoveEndNode(path, lookAt, !reverse, startPoint);
		// The shortest way runs straight from the start point itself (pinch included, so the
		// caller gives no start pinch offset then).
		if (onShortestPath && startPoint != Vector3.zero)
			path[reverse ? path.Length - 1 : 0] = startPoint;
		if (endPoint != Vector3.zero)
			MoveEndNode(path, lookAt, reverse, endPoint);

		m_path = path;
		m_lookAtPath = lookAt;
		m_fromPercent = reverse ? 1.0f - pathStart : pathStart;
		m_toPercent = reverse ? 1.0f - pathEnd : pathEnd;
		m_straight = onShortestPath;
		m_speedCurve = speedCurve;
		m_pinchOffsetStart = pinchOffsetStart;
		m_pinchOffsetEnd = pinchOffsetEnd;
		m_startTime = Time.time;
		m_endTime = Time.time + time;
		m_blendTime = m_blender != null ? m_blender.TakeBlendTime() : 0.0f;
		if (Camera.main != null)
		{
			m_blendPosition = Camera.main.transform.position;
			m_blendRotation = Camera.main.transform.rotation;
		}
		m_moving = true;
		StepMove();
	}

	public void SetTargetCameraPosAtEndOfPath(string pathName)
	{
		Vector3[] path = FindPath(pathName);
		if (path != null && Camera.main != null)
			Camera.main.transform.position = path[path.Length - 1];
	}

	/// <summary>
	/// Cancels the running move where it is (BlendCameraAnimation.SetDynamic).
	/// </summary>
	internal void StopMove()
	{
		m_moving = false;
	}

	private void StepMove()
	{
		if (!m_moving || (m_blender != null && !m_blender.AllowsPathMove))
			return;
		float elapsed = Time.time - m_startTime;
		if (Time.time >= m_endTime)
		{
			m_moving = false;
			ApplyPose(1.0f, 1.0f);
			return;
		}
		float t = elapsed / (m_endTime - m_startTime);
		float u;
		if (m_speedCurve != null && m_speedCurve.length > 0)
			u = m_speedCurve.Evaluate(t);
		else
			u = Mathf.SmoothStep(0.0f, 1.0f, t);
		ApplyPose(u, m_blendTime > 0.0f ? Mathf.Clamp01(elapsed / m_blendTime) : 1.0f);
	}

	private void ApplyPose(float u, float blend)
	{
		Camera cam = Camera.main;
		if (cam == null)
			return;
		Vector3 pos = PointAt(m_path, u);
		Quaternion rot = cam.transform.rotation;
		if (m_lookAtPath != null)
		{
			Vector3 dir = PointAt(m_lookAtPath, u) - pos;
			if (dir != Vector3.zero)
				rot = Quaternion.LookRotation(dir);
		}
		// The pinch offset moves the camera along z only, as CameraScrolling does.
		pos.z += Mathf.LerpUnclamped(m_pinchOffsetStart, m_pinchOffsetEnd, u);
		if (blend < 1.0f)
		{
			pos = Vector3.Lerp(m_blendPosition, pos, blend);
			rot = Quaternion.Slerp(m_blendRotation, rot, blend);
		}
		cam.transform.position = pos;
		cam.transform.rotation = rot;
	}

	private Vector3 PointAt(Vector3[] path, float u)
	{
		if (m_straight)
			return Vector3.LerpUnclamped(iTweenPath.PointOnPath(path, m_fromPercent), iTweenPath.PointOnPath(path, m_toPercent), u);
		return iTweenPath.PointOnPath(path, Mathf.LerpUnclamped(m_fromPercent, m_toPercent, u));
	}

	private static void MoveEndNode(Vector3[] path, Vector3[] lookAt, bool first, Vector3 point)
	{
		int i = first ? 0 : path.Length - 1;
		Vector3 delta = new Vector3(point.x - path[i].x, point.y - path[i].y, 0.0f);
		path[i] += delta;
		if (lookAt != null)
			lookAt[first ? 0 : lookAt.Length - 1] += delta;
	}

	private static Vector3[] FindPath(string pathName)
	{
		Vector3[] path = iTweenPath.GetPath(pathName);
		if (path == null || path.Length == 0)
		{
			Debug.LogWarning("Camera path not found: " + pathName);
			return null;
		}
		return path;
	}
}
