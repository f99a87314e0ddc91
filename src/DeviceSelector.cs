using UnityEngine;

/// <summary>
/// Chooses the quality level and the device class once, from the screen and system info, in the
/// Awake of the main scene's GameManager object, before any Start reads them.
/// </summary>
public class DeviceSelector : MonoBehaviour
{
	public enum QualityLevel
	{
		HD,
		SD,
		LD
	}

	public enum Devices
	{
		Unknown,
		Phone,
		Tablet,
		Desktop
	}

	public enum GraphicsDeviceFamily
	{
		Unknown,
		Adreno,
		Mali,
		PowerVR,
		Tegra
	}

	public static QualityLevel s_qualityLevel = QualityLevel.SD;
	public static Devices s_device = Devices.Unknown;

	private static bool s_selected;

	void Awake()
	{
		if (s_selected)
			return;
		s_selected = true;

		// HD needs the long side and enough graphics memory for its textures.
		int longSide = Mathf.Max(Screen.width, Screen.height);
		if (longSide >= 1920 && SystemInfo.graphicsMemorySize >= 512)
			s_qualityLevel = QualityLevel.HD;
		else if (longSide >= 1024)
			s_qualityLevel = QualityLevel.SD;
		else
			s_qualityLevel = QualityLevel.LD;

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Screen.dpi is 0 when unknown; such a device counts as a tablet.
			float inches = Screen.dpi > 0f ? Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi : 0f;
			s_device = inches > 0f && inches < 6.5f ? Devices.Phone : Devices.Tablet;
		}
		else
		{
			s_device = Devices.Desktop;
		}

		Debug.Log("DeviceSelector: " + Screen.width + "x" + Screen.height + " at " + Screen.dpi + " dpi, " + SystemInfo.graphicsMemorySize + " MB -> " + s_qualityLevel + ", " + s_device);
	}
}
