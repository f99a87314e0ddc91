using UnityEngine;

public static class CameraMenuPosition
{
	public static void StorePosition() { }
	public static void RestoreLastPosition() { }
}
