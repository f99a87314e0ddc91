using UnityEngine;

public class BlendCameraAnimation : MonoBehaviour
{
	public void SetPath() { }
	public void SetDynamic() { }
	public void BlendPath() { }
}
