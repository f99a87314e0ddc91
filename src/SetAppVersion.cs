/*
 * Awake copies the inspector's version string and store choice into static fields, so other
 * classes such as PromoBanner can read them without holding a reference. Until Awake runs, these
 * fields hold their defaults.
 */
using System;
using UnityEngine;

public class SetAppVersion : MonoBehaviour
{
	public enum ForwardURL {
		RV_Android_GooglePlay = 0,
		RV_Android_Amazon = 1
	}
	
	public string m_version;
	public ForwardURL m_forwardUrl;

	public static ForwardURL s_forwardUrl;

	public DeviceSelector.GraphicsDeviceFamily m_deviceFamily;
	public bool m_useOBBFiles = false;
	public bool m_overideVersionNumber = false;

	static String s_version;

	public static String GetAppVersion
	{
		get { return s_version; }
	}

	void Awake() 
	{
		s_version = m_version;

		s_forwardUrl = m_forwardUrl;

	}
}
