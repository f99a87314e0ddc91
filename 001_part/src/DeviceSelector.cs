using UnityEngine;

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
}
