/*
 * Plays one looping music clip through an AudioSource it adds to its own object, and fades it in
 * and out with coroutines. The audible volume is the inspector volume times a fade level from 0 to
 * 1 times a 0/1 factor from SoundManager.GlobalAudioState, all combined in UpdateVolume. Starting
 * either fade stops the other one, and a finished fade-out records the playback time so a later
 * fade-in without reset resumes from it.
 */
using UnityEngine;
using System.Collections;

public class MusicControler: MonoBehaviour {
	
	public AudioClip m_musicClip;
	public float m_volume = 0.8f;
	private AudioSource m_audio;
	
	private float m_currentVolume = 1.0f;
	
	private float m_stopTime;
	private bool m_hasBeenFadedOut;
	
	public void RestartMusic(string message) {
		m_audio.Stop();
		FadeIn(0.25f, true);
	}
	
	public void FadeOut(float fadeTime) {
		StopAllCoroutines();
		// invTime is the change in fade level per second: a fadeTime of 0.25 gives 4, so a ramp
		// from 0 to 1 takes a quarter second.
		StartCoroutine(FadeOutSequence(1.0f / fadeTime));
	}
	
	public void FadeIn(float fadeTime, bool reset) {
		StopAllCoroutines();
		StartCoroutine(FadeInSequence(1.0f / fadeTime, reset));
	}

	void Awake() {
		SoundManager.RegisterMusic(this);
		if (m_musicClip == null) {
			Debug.LogWarning("No AudioClip specified, disabling MusicControler attached to " + gameObject.name + "!", this);
			enabled = false;
		}
		if (m_audio == null) {
			m_audio = (AudioSource)this.gameObject.AddComponent(typeof(AudioSource));
			m_audio.clip = m_musicClip;
			m_audio.loop = true;
			m_audio.mute = false;
			m_audio.rolloffMode = AudioRolloffMode.Linear;
			m_audio.playOnAwake = false;
		}
		m_currentVolume = 0.0f;
		UpdateVolume();
	}
	
	public void UpdateVolume() {
		m_audio.volume = m_volume * m_currentVolume * (SoundManager.GlobalAudioState ? 1 : 0);
	}
	
	IEnumerator FadeInSequence(float invTime, bool reset) {
		m_audio.enabled 	= true;
		
		// With reset, playback starts at 0; with neither a reset nor an earlier fade-out, playback
		// carries on from its current position.
		if(m_hasBeenFadedOut && !reset) {
			m_audio.time  		= m_stopTime;
			m_hasBeenFadedOut	= false;
		} else if(reset) {
			m_audio.time  = 0.0f;
			m_hasBeenFadedOut	= false;
		}
		
		if (!m_audio.isPlaying) {
			m_audio.Play();
		}
		while (m_currentVolume < 1.0f) {
			m_currentVolume += Time.deltaTime * invTime;
			UpdateVolume();
			yield return null;
		}
		m_currentVolume = 1.0f;
		UpdateVolume();
	}
	
	IEnumerator FadeOutSequence(float invTime) {
		while (m_currentVolume > 0.0f) {
			m_currentVolume -= Time.deltaTime * invTime;
			UpdateVolume();
			yield return null;
		}
		m_currentVolume 	= 0.0f;
		UpdateVolume();
		
		m_stopTime	= m_audio.time;
		m_hasBeenFadedOut = true;
		
		m_audio.enabled 	= false;
		
	}
}
