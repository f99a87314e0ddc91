/*
 * Puts a small camera-facing quad at the tapped point, pops it in over 0.2 s and destroys it after
 * 0.5 s.
 */
using UnityEngine;

/// <summary>
/// Shows a short pop-in quad where the screen was tapped.
/// </summary>
public class VisualClickFeedback : MonoBehaviour
{
	private const float c_distance = 1.0f;
	private const float c_size = 0.06f;
	private const float c_lifeTime = 0.5f;

	public static void Clicked(float screenX, float screenY)
	{
		Camera cam = Camera.main;
		GameObject go = new GameObject("ClickFeedback");
		// The z value is depth from the camera, so the quad sits one unit past the near clip
		// plane.
		go.transform.position = cam.ScreenToWorldPoint(new Vector3(screenX, screenY, cam.nearClipPlane + c_distance));
		go.transform.rotation = cam.transform.rotation;
		go.transform.localScale = Vector3.one * c_size;
		go.AddComponent<MeshFilter>().sharedMesh = Helper.GetSimpleQuad();
		go.AddComponent<MeshRenderer>();
		SimpleAnimations.PloppIn(go.transform, 0.2f);
		Destroy(go, c_lifeTime);
	}
}
