using UnityEngine;
using System.Collections;

public class iTweenCameraAnimator : MonoBehaviour
{
	private static iTweenCameraAnimator s_instance;

	public static iTweenCameraAnimator GetInstance { get { return s_instance; } }

	public void SetToPathStart(string pathName, string lookAtPathName, GameObject caller) { }

	public void MoveOnPath(string pathName, string lookAtPathName, bool reverse, float time, GameObject caller,
	                       float pinchOffsetStart, float pinchOffsetEnd) { }

	public void MoveOnPath(string pathName, string lookAtPathName, bool reverse, float time, GameObject caller,
	                       float pinchOffsetStart, float pinchOffsetEnd, AnimationCurve speedCurve,
	                       float pathStart, float pathEnd) { }

	public void MoveOnPath(string pathName, string lookAtPathName, bool reverse, float time, GameObject caller,
	                       float pinchOffsetStart, float pinchOffsetEnd, AnimationCurve speedCurve,
	                       float pathStart, float pathEnd, Vector3 startPoint, Vector3 endPoint) { }

	public void MoveOnPath(string pathName, string lookAtPathName, bool reverse, float time, GameObject caller,
	                       float pinchOffsetStart, float pinchOffsetEnd, AnimationCurve speedCurve,
	                       float pathStart, float pathEnd, Vector3 startPoint, Vector3 endPoint, bool onShortestPath) { }

	public void SetTargetCameraPosAtEndOfPath(string pathName) { }
}
