using UnityEngine;
using System.Collections;

/// <summary>
/// Static front for the game's sounds: one persistent "SoundManager" object plays the short clips,
/// the registered MusicControler plays the music. Nothing plays while GlobalAudioState is off.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public enum ClickSound
	{
		Default,
		Menu,
		Ingame
	}

	private const string c_audioStateKey = "GlobalAudioState";

	private static SoundManager s_instance;
	private static MusicControler s_music;
	private static float s_globalVolume = 1f;

	private AudioSource m_source;
	private AudioClip[] m_clickClips;
	private AudioClip m_cameraClip;
	private AudioClip m_miniGameStartClip;
	private AudioClip m_winClip;
	private IEnumerator m_volumeFade;

	/// <summary>
	/// The fade level (0..1) of the ambient loops (AtmoAudioBlender); 0 while the global audio is off,
	/// as those loops have no check of their own.
	/// </summary>
	public static float GlobalAudioVolume { get { return GlobalAudioState ? s_globalVolume : 0f; } }

	// Read from the prefs each time, since the music asks before Initialize has run.
	public static bool GlobalAudioState { get { return PlayerPrefs.GetInt(c_audioStateKey, 1) == 1; } }

	public static void Initialize()
	{
		if (s_instance != null)
			return;

		GameObject go = new GameObject("SoundManager");
		DontDestroyOnLoad(go);
		s_instance = go.AddComponent<SoundManager>();
		s_instance.m_source = go.AddComponent<AudioSource>();
		s_instance.m_source.playOnAwake = false;
		s_instance.m_clickClips = new AudioClip[] { LoadClip("click_default"), LoadClip("click_menu"), LoadClip("click_ingame") };
		s_instance.m_cameraClip = LoadClip("camera");
		s_instance.m_miniGameStartClip = LoadClip("minigame_start");
		s_instance.m_winClip = LoadClip("win");
		s_globalVolume = 1f;
		Debug.Log("SoundManager initialized, global audio " + (GlobalAudioState ? "on" : "off"));
	}

	public static void RegisterMusic(MusicControler music)
	{
		s_music = music;
	}

	public static void PlayClickSound(ClickSound sound)
	{
		Initialize();
		Play(s_instance.m_clickClips[(int)sound], 1f);
	}

	public static void PlayCameraSound(float volume)
	{
		Initialize();
		Play(s_instance.m_cameraClip, volume);
	}

	public static void PlayClip(AudioClip clip)
	{
		Play(clip, 1f);
	}

	public static void PlayMiniGameStartSound(float delay)
	{
		Initialize();
		PlayDelayed(s_instance.m_miniGameStartClip, delay);
	}

	public static void PlayWinSound(float delay)
	{
		Initialize();
		PlayDelayed(s_instance.m_winClip, delay);
	}

	public static void MusicFadeIn(float fadeTime, bool reset)
	{
		if (s_music != null)
			s_music.FadeIn(fadeTime, reset);
	}

	public static void MusicFadeOut(float fadeTime)
	{
		if (s_music != null)
			s_music.FadeOut(fadeTime);
	}

	public static void VolumeGlobalFadeIn(float fadeTime)
	{
		VolumeGlobalFadeIn(fadeTime, 0f);
	}

	public static void VolumeGlobalFadeIn(float fadeTime, float delay)
	{
		StartVolumeFade(1f, fadeTime, delay);
	}

	public static void VolumeGlobalFadeOut(float fadeTime)
	{
		StartVolumeFade(0f, fadeTime, 0f);
	}

	public static void ToggleGlobalAudioState()
	{
		PlayerPrefs.SetInt(c_audioStateKey, GlobalAudioState ? 0 : 1);
		PlayerPrefs.Save();
		if (s_music != null)
			s_music.UpdateVolume();
		Debug.Log("Global audio " + (GlobalAudioState ? "on" : "off"));
	}

	private static AudioClip LoadClip(string name)
	{
		return (AudioClip)Resources.Load("Sounds/" + name, typeof(AudioClip));
	}

	// One-shots ignore the fade level: the camera sounds are played while it is still 0.
	private static void Play(AudioClip clip, float volume)
	{
		if (clip == null || !GlobalAudioState)
			return;
		Initialize();
		s_instance.m_source.PlayOneShot(clip, volume);
	}

	private static void PlayDelayed(AudioClip clip, float delay)
	{
		if (delay > 0f)
			s_instance.StartCoroutine(PlayAfterDelay(clip, delay));
		else
			Play(clip, 1f);
	}

	private static IEnumerator PlayAfterDelay(AudioClip clip, float delay)
	{
		yield return new WaitForSeconds(delay);
		Play(clip, 1f);
	}

	// A new fade replaces the running one.
	private static void StartVolumeFade(float target, float fadeTime, float delay)
	{
		Initialize();
		if (s_instance.m_volumeFade != null)
			s_instance.StopCoroutine(s_instance.m_volumeFade);
		s_instance.m_volumeFade = VolumeFade(target, fadeTime, delay);
		s_instance.StartCoroutine(s_instance.m_volumeFade);
	}

	private static IEnumerator VolumeFade(float target, float fadeTime, float delay)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);
		while (true)
		{
			s_globalVolume = fadeTime > 0f ? Mathf.MoveTowards(s_globalVolume, target, Time.deltaTime / fadeTime) : target;
			if (s_globalVolume == target)
				break;
			yield return null;
		}
		s_instance.m_volumeFade = null;
	}
}
