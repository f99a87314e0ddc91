/*
 * Plays one audio sample with play, pause and stop buttons and a progress slider, and sends buy
 * clicks through BookPromoScreen.OpenLink. OnPlayButton starts the AudioSource, fades background
 * music out and starts a progress coroutine. That coroutine stops playback when the sample ends or
 * the parent HorizontalScrollSnap leaves page 1. OnStopButton resets the slider and fades music
 * back in; BookPromoScreen also calls it when the screen closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class HoerbuchController : MonoBehaviour
{
	[SerializeField] private GameObject m_playback_PlayButton;
	[SerializeField] private GameObject m_playback_PauseButton;
	[SerializeField] private GameObject m_playback_StopButton;
	[SerializeField] private Image m_buyButton;
	[SerializeField] private Sprite m_buySpriteIOS;
	[SerializeField] private Sprite m_buySpriteAndroid;
	[SerializeField] private string m_buyURLIos;
	[SerializeField] private string m_buyURLAndroid;
	[SerializeField] private AudioClip m_audioClip;
	[SerializeField] private Slider m_progressSlider;

	private AudioSource m_audioSource;
	private float m_playProgress = 0f;
	private bool m_isPlaying = false;
	private bool m_isPaused = false;
	private HorizontalScrollSnap m_horizontalSnap;

	private void Start()
	{
		m_buyButton.sprite = m_buySpriteAndroid;

		// Add audiosource
		m_audioSource = gameObject.AddComponent<AudioSource>();
		m_audioSource.loop = false;
		m_audioSource.playOnAwake = false;
		m_audioSource.minDistance = 100000000f;
		m_audioSource.maxDistance = 100000000f;
		m_audioSource.rolloffMode = AudioRolloffMode.Linear;
		m_audioSource.clip = m_audioClip;

		m_playback_PlayButton.SetActive(true);
		m_playback_PauseButton.SetActive(false);
		m_playback_StopButton.SetActive(true);

		// The parent must carry a HorizontalScrollSnap; UpdateProgressLoop reads its current page.
		m_horizontalSnap = this.transform.parent.GetComponent<HorizontalScrollSnap>();
	}

	public void BuyLinkClicked()
	{
		// Playback stops before the parent gate dialog appears.
		OnStopButton();
		var bookPromoScreen = FindObjectOfType<BookPromoScreen>();
		bookPromoScreen.OpenLink( m_buyURLAndroid );
	}

	public void OnPlayButton()
	{
		m_playback_PlayButton.SetActive(false);
		m_playback_PauseButton.SetActive(true);

		m_isPlaying = true;
		
		// The loop runs while m_isPlaying is true, so that flag is set first. A pause clears it
		// and ends the loop; the next play starts a new loop that resumes from the kept
		// m_playProgress.
		StartCoroutine(UpdateProgressLoop());
		m_audioSource.Play();
		SoundManager.MusicFadeOut( 0.5f );
	}

	public void OnPauseButton()
	{
		m_playback_PlayButton.SetActive(true);
		m_playback_PauseButton.SetActive(false);

		m_isPlaying = false;
		m_audioSource.Pause();
	}

	public void OnStopButton()
	{
		m_playback_PlayButton.SetActive(true);
		m_playback_PauseButton.SetActive(false);

		m_isPlaying = false;
		m_progressSlider.value = 0f;
		// Resetting m_playProgress makes the next play count from zero.
		m_playProgress = 0f;

		m_audioSource.Stop();
		SoundManager.MusicFadeIn( 1.5f, false );
	}

	IEnumerator UpdateProgressLoop()
	{
		// For example, a 20 s clip gives 0.05, so after 10 s of play the slider reads 0.5.
		float invLength = 1f / m_audioClip.length;
		while( m_isPlaying )
		{
			// Scrolling away from page 1, or the sample's end, stops it and resets the bar.
			if (m_horizontalSnap.CurrentScreen() != 1 || m_playProgress >= m_audioClip.length) {
				OnStopButton ();
				yield break;
			}
			// Progress comes from accumulated frame time, not from the AudioSource position.
			m_playProgress += Time.deltaTime;

			m_progressSlider.value = m_playProgress * invLength;
			yield return new WaitForEndOfFrame();
		}
	}
}
