using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
	public enum ClickSound
	{
		Default,
		Menu,
		Ingame
	}

	public static float GlobalAudioVolume { get { return 1f; } }
	public static bool GlobalAudioState { get { return true; } }

	public static void Initialize() { }
	public static void RegisterMusic(MusicControler music) { }
	public static void PlayClickSound(ClickSound sound) { }
	public static void PlayCameraSound(float volume) { }
	public static void PlayClip(AudioClip clip) { }
	public static void PlayMiniGameStartSound(float delay) { }
	public static void PlayWinSound(float delay) { }
	public static void MusicFadeIn(float fadeTime, bool reset) { }
	public static void MusicFadeOut(float fadeTime) { }
	public static void VolumeGlobalFadeIn(float fadeTime) { }
	public static void VolumeGlobalFadeIn(float fadeTime, float delay) { }
	public static void VolumeGlobalFadeOut(float fadeTime) { }
	public static void ToggleGlobalAudioState() { }
}
