using UnityEngine;

public class CameraScrolling : MonoBehaviour
{
	public void InputPressed() { }
	public void InputReleased() { }
	public void InputDrag(float dX, float dY) { }
	public void InputPinch(float delta) { }
	public float GetPinchOffset() { return 0f; }
	public void UpdateCameraSpeed() { }
	public void UpdateCameraPosition() { }
	public void ResetDynamicParameters(bool resetZ) { }
}
