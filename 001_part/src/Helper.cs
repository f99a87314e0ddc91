using UnityEngine;

public static class Helper
{
	public static Mesh GetSimpleQuad() { return null; }
	public static string GetDebugFrame() { return string.Empty; }
	public static float v2hFOV(float verticalFOV, int width, int height) { return verticalFOV; }
	public static void MarkGUIActive(MonoBehaviour caller) { }
}
