using UnityEngine;
using System.Collections;

/// <summary>
/// Map screen. Tapping is blocked through RequestInputBlock, and nothing opens while the promo or
/// the quit dialog is visible.
/// </summary>
public class StageMap : Stage
{
	/// <summary>
	/// Cleared by the promo screen's close callback; left true if that callback never runs.
	/// </summary>
	public bool m_promoScreenOpen = false;
	const string c_imprintUrl = "http://assets.example/mobile/privacy.html";
	enum GUIState
	{
		Map,
		Credits,
		None
	}
	
	[SerializeField] CreditsAnimator m_creditsAnimator;
	
	[SerializeField] StageTarget m_stageTarget;

    [SerializeField] GameObject m_impressButton;

    bool m_blockInput = false;
	
	public float m_flipTime = 3f;

	/// <summary>
	/// The map has no sliders, so SetGUI has no effect here.
	/// </summary>
	protected override void EnableGUI (GUISlider excludedSlider)
	{
	}
	
	protected override void DisableGUI (GUISlider excludedSlider, bool rollIn)
	{
	}

	public void OpenBookPromo()
	{
		// The input block is requested last, so no block starts when an earlier check fails.
		if (!m_promoScreenOpen && !QuitAppGUI.IsVisible && RequestInputBlock(0.5f))
		{
            m_promoScreenOpen = true;

			// Expects a BookPromoScreen in the scene; if none is found, the flag is already set
			// and the call throws, leaving the promo locked.
			BookPromoScreen promoScreen = FindObjectOfType<BookPromoScreen>();
			promoScreen.ShowScreen (
            () => {
					m_promoScreenOpen = false;
				}
			);
		}
	}
	
	public void GotoStage()
	{
		// A five-second block covers the stage transition so a second tap cannot start another
		// one.
		if (!m_promoScreenOpen && !QuitAppGUI.IsVisible && RequestInputBlock(5f))
		{
			m_stageTarget.GotoStage();
		}
	}

	public void OpenCredits()
	{
        if (!m_promoScreenOpen && !QuitAppGUI.IsVisible && RequestInputBlock(1f))
        {
		    m_creditsAnimator.StartCredits(); 	
        }
	}
	
	public void UpdateBannerClicked()
	{
		if (!m_promoScreenOpen && !QuitAppGUI.IsVisible && RequestInputBlock(0.5f))
		{
            // The banner is optional; a missing one costs only the half-second block.
            PromoBanner promoBanner = FindObjectOfType<PromoBanner>();
			if (promoBanner != null)
				promoBanner.UpdateClicked();
		}
	}
    //-------------------------------------------------------------------------
    public void OpenImprint()
    {
        Application.OpenURL(c_imprintUrl);
    }
	
	public void StartIntroAnimation()
	{
		Camera.main.animation.Rewind();
		Camera.main.animation.wrapMode = WrapMode.Once;
		Camera.main.animation.Play(PlayMode.StopAll);
		
		StartCoroutine(IntroSequence());
	}
	
	IEnumerator IntroSequence()
	{
		// Looked up by name when it was not assigned in the inspector.
		if (m_impressButton == null)
		{
			m_impressButton = GameObject.Find("ImpressButton");
		}

		// First wait for credits not to intersect with intro animation.
		yield return new WaitForSeconds( 1.0f );
		
		while(Camera.main.animation.isPlaying)
		{
			yield return null;
		}
		
		GameManager.GetInstance.IntroFinishedFeedback();
		
		yield break;
	}
	//-------------------------------------------------------------------------
	// Use this for initialization
	void Start ()
	{
		// This Start hides Stage's, which would call OnStart (the sound buttons' first update).
		OnStart();
        // A button that was not assigned is looked up by IntroSequence, which finds it only active.
        if (m_impressButton != null)
            m_impressButton.SetActive(true);
	}

	public override void OnStart ()
	{
		SetGUIAreas();
		base.OnStart ();		
	}
	
	protected override void SetGUIAreas ()
	{
		// No click-blocking areas on the map.
		m_GUIAreas = new Rect[0];

		base.SetGUIAreas ();
	}
	//-------------------------------------------------------------------------
	bool RequestInputBlock (float requestedDelay)
	{
		// Only one block at a time; a request during an active block is refused rather than
		// extended.
		if (m_blockInput)
            return false;

		m_blockInput = true;
			
		// Runs on the GameManager, which is never switched off, so the block also ends when the
		// map is switched off during a stage trip.
		GameManager.GetInstance.StartCoroutine(InputBlockTimeout(requestedDelay));
		
		return true;
	}
	
	IEnumerator InputBlockTimeout (float requestedDelay)
	{
		yield return new WaitForSeconds(requestedDelay);
		
		m_blockInput = false;
	}
}
