using UnityEngine;

public static class Helper
{
	private static int s_guiActiveFrame = -1;
	private static MonoBehaviour s_guiActiveOwner = null;

	/// <summary>
	/// A new unit quad in the xy plane, centred on the origin, facing -z.
	/// </summary>
	public static Mesh GetSimpleQuad()
	{
		Mesh mesh = new Mesh();
		mesh.name = "SimpleQuad";
		mesh.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) };
		mesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		return mesh;
	}

	public static string GetDebugFrame()
	{
		return "[frame " + Time.frameCount + "] ";
	}

	/// <summary>
	/// Horizontal field of view in degrees for a vertical one and a screen size.
	/// </summary>
	public static float v2hFOV(float verticalFOV, int width, int height)
	{
		float tanHalf = Mathf.Tan(verticalFOV * 0.5f * Mathf.Deg2Rad) * width / height;
		return 2.0f * Mathf.Atan(tanHalf) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Records that the caller drew GUI this frame.
	/// </summary>
	public static void MarkGUIActive(MonoBehaviour caller)
	{
		s_guiActiveFrame = Time.frameCount;
		s_guiActiveOwner = caller;
	}
}
