/*
 * Plays two looping ambient clips and cross-fades their volumes by the main camera's height. Start
 * creates one child AudioSource per clip, picks a per-device volume entry and starts a coroutine
 * that recomputes both volumes at a fixed interval. The camera transform is cached in Awake, so it
 * must exist before Start runs the coroutine.
 */
using UnityEngine;
using System.Collections;

public class AtmoAudioBlender : MonoBehaviour {
	[System.Serializable]
	public class AtmoPerDeviceSetting {
		public DeviceSelector.Devices device;
		public AtmoPlatform platform;
		public float volumeModificator = 1.0f;
	}
	public enum AtmoPlatform {
		All,
		iOS,
		Android
	}


	public AudioClip	m_upperAudio;
	public AudioClip	m_lowerAudio;
	public float		m_fadeYMid;
	[SerializeField]
	public AtmoPerDeviceSetting[]	m_PerDeviceVolume;
	/// <summary>
	/// Stays -1 when no entry matches the current device, and the coroutine then uses a factor of
	/// 1.
	/// </summary>
	private int						m_deviceIndex = -1;


	private AudioSource		m_topSource;
	private AudioSource		m_lowSource;
	private Transform		m_camTransform;

	public float m_fadeYTop = 10f;
	public float m_fadeYBottom = -10f;
	public float m_fadeXLeft = -50f;
	public float m_fadeXRight = 50f;
	public float m_maxAudioTopVolume = 1f;
	public float m_maxAudioLowVolume = 1f;
	public float m_updateInverval = 0.3f;

	void CacheComponents() {
		// Camera.main is read only once here, so a camera switched in later is not followed.
		m_camTransform = Camera.main.transform;
	}

	void Awake() {
		CacheComponents ();
	}

	void Start () {
		GameObject topAudioGO = new GameObject("_AmbientAudio_Upper");
		GameObject lowAudioGO = new GameObject("_AmbientAudio_Lower");
		topAudioGO.transform.parent = transform;
		lowAudioGO.transform.parent = transform;
		m_topSource = topAudioGO.AddComponent (typeof(AudioSource)) as AudioSource;
		m_lowSource = lowAudioGO.AddComponent (typeof(AudioSource)) as AudioSource;

		m_topSource.playOnAwake = true;
		m_lowSource.playOnAwake = true;
		m_topSource.loop = true;
		m_lowSource.loop = true;
		m_topSource.clip = m_upperAudio;
		m_lowSource.clip = m_lowerAudio;

		m_topSource.Play ();
		m_lowSource.Play ();

		// Takes the first entry for the current device whose platform is All or Android; entries
		// marked iOS never match.
		for (int i = 0; i < m_PerDeviceVolume.Length; ++i) {
			if(m_PerDeviceVolume[i].device == DeviceSelector.s_device) {
				if(m_PerDeviceVolume[i].platform == AtmoPlatform.All) {
					m_deviceIndex = i;
					break;
				} else if(m_PerDeviceVolume[i].platform == AtmoPlatform.Android) {
					m_deviceIndex = i;
					break;
				}
			} 
		}

		StartCoroutine(UpdateAmbientAudio ());
	}

	IEnumerator UpdateAmbientAudio() {
		float deviceVolume = 1.0f;
		if((m_deviceIndex >= 0) && (m_deviceIndex < m_PerDeviceVolume.Length)) {
			deviceVolume = m_PerDeviceVolume[m_deviceIndex].volumeModificator;
		}
		// Keeps the factor between 0.1 and 2.0, so a modifier of 5 plays at 2 and 0 plays at 0.1.
		deviceVolume = Mathf.Clamp(deviceVolume, 0.1f, 2.0f);

		while(true) {
			float yRange = m_fadeYTop  - m_fadeYBottom;
			// Maps height linearly from bottom to top onto 0..1; with the defaults -10 and 10, y =
			// 0 gives 0.5 and y = 15 clamps to 1.
			float yBlend = Mathf.Clamp01 (m_camTransform.position.y/yRange - m_fadeYBottom/yRange);

			// Low volume is 1 - b² and top volume is 1 - (1 - b)², so at b = 0.5 both are 0.75 and
			// at b = 0 only the low clip sounds.
			m_lowSource.volume = SoundManager.GlobalAudioVolume * deviceVolume * (1.0f -  yBlend*yBlend)*m_maxAudioLowVolume;
			m_topSource.volume = SoundManager.GlobalAudioVolume * deviceVolume * (1.0f - (1.0f - yBlend)*(1.0f - yBlend))*m_maxAudioTopVolume;

			// Volumes change only once per interval, not every frame.
			yield return new WaitForSeconds(m_updateInverval);
		}
	}
}
