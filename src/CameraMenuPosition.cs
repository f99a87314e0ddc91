using UnityEngine;

/// <summary>
/// Remembers the main camera's pose in the menu while a stage is shown.
/// </summary>
public static class CameraMenuPosition
{
	private static bool s_stored;
	private static Vector3 s_position;
	private static Quaternion s_rotation;

	public static void StorePosition()
	{
		if (Camera.main == null)
			return;
		s_position = Camera.main.transform.position;
		s_rotation = Camera.main.transform.rotation;
		s_stored = true;
	}

	public static void RestoreLastPosition()
	{
		if (!s_stored || Camera.main == null)
			return;
		Camera.main.transform.position = s_position;
		Camera.main.transform.rotation = s_rotation;
	}
}
