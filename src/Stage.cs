/*
 * Serves as the base for scene stages. Awake registers the stage with GameManager, converts its
 * GUI hit rectangles to screen space and then calls the virtual Initialize. Showing and hiding the
 * GUI goes through SetGUI to the subclass's EnableGUI or DisableGUI. Start calls the virtual
 * OnStart, which waits a second and then sets the sound on/off buttons to match the global audio
 * state. TestForGUI tells callers whether a screen point lies on the GUI, and ToggleGlobalAudio
 * flips audio at most once per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Stage : MonoBehaviour 
{
    //--------------------------------------------------------------------------------------------------//
    public AnimationCurve m_cameraSpeedCurve;
    public float m_cameraEnterAnimDuration = 4.5f;
    public float m_cameraLeaveAnimDuration = 3.5f;
    /// <summary>
    /// SetGUI returns this value so that callers can wait for the buttons to finish blending.
    /// </summary>
    public float m_buttonBlendTime = 0.25f;

    /// <summary>
    /// Rectangles are set in the inspector with y measured from the top, and a negative x counts
    /// from the right edge; SetGUIAreas converts them in place.
    /// </summary>
    public Rect[] m_GUIAreas;

    public GameObject m_buttonSoundOn;
    public GameObject m_buttonSoundOff;

    /// <summary>
    /// Set by Initialize; overrides check it to skip a repeated run.
    /// </summary>
    protected bool m_initialized = false;

    /// <summary>
    /// Holds the frame of the last audio toggle, which limits toggling to one per frame.
    /// </summary>
    private int m_AudioToggleFrame;

    //--------------------------------------------------------------------------------------------------//		
    protected abstract void DisableGUI(GUISlider excludedSlider, bool rollIn);
    /// <summary>
    /// Hides the GUI without roll-in.
    /// </summary>
    protected void DisableGUI(GUISlider excludeSlider)
    {
        DisableGUI(excludeSlider, false);
    }
    //--------------------------------------------------------------------------------------------------//		
    protected abstract void EnableGUI(GUISlider excludedSlider);
    //--------------------------------------------------------------------------------------------------//		
    public AnimationCurve GetCameraSpeedCurve
    {
        get { return m_cameraSpeedCurve; }
    }
    //--------------------------------------------------------------------------------------------------//		
    public bool TestForGUI(float x, float y)
    {
        // The rectangles are already converted, so x and y must use a bottom-left origin like
        // Input.mousePosition.
        Vector2 clickPos = new Vector2(x, y);
        foreach (Rect r in m_GUIAreas)
        {
            if (r.Contains(clickPos))
            {
                if (Application.isEditor)
                {
                    Debug.Log("Click blocked by GUI");
                }

                return true;
            }
        }
        return false;
    }
    //--------------------------------------------------------------------------------------------------//
    protected void Awake()
    {
        // If there is no GameManager, registration is skipped, but the tag, areas and
        // initialization still go ahead.
        if (GameManager.GetInstance != null)
        {
            GameManager.GetInstance.RegisterStage(this);
            Debug.Log("Stage registered: " + gameObject.name);
        }
        else
        {
            Debug.LogWarning("Cannot register stage, GameManager not initialized or null");
        }

        gameObject.tag = "StageGroup";

        // Areas are set before Initialize, so overrides of Initialize can rely on them.
        SetGUIAreas();
        Initialize();
    }
    //--------------------------------------------------------------------------------------------------//
    protected virtual void Initialize()
    {
        m_initialized = true;
    }
    //--------------------------------------------------------------------------------------------------//
    public void ToggleGlobalAudio()
    {
        ToggleGlobalAudio(false);
    }
    //--------------------------------------------------------------------------------------------------//
    private void ToggleGlobalAudio(bool dontPlayClickAudio)
    {
        // A second call in the same frame returns here, so two handlers firing together toggle
        // audio only once.
        if (Time.frameCount == m_AudioToggleFrame)
        {
            return;
        }

        m_AudioToggleFrame = Time.frameCount;

        // The state is read before any change so that the click is heard either way: when audio
        // was off, it is switched on and then clicks; when audio was on, it clicks and then is
        // switched off.
        bool audioWasOn = SoundManager.GlobalAudioState;

        //This shouldnt be necessary... but is required for correct learningtest detection mechanism in spanish games, dont ask...
        if (audioWasOn == false)
        {
            SoundManager.ToggleGlobalAudioState();
        }

        if (dontPlayClickAudio == false)
        {
            SoundManager.PlayClickSound(SoundManager.ClickSound.Menu);
        }

        if (audioWasOn == true)
        {
            SoundManager.ToggleGlobalAudioState();
        }

        // Brings the on/off buttons in line with the new state.
        UpdateAudioGraphics();
    }
    //--------------------------------------------------------------------------------------------------//
    private void UpdateAudioGraphics()
    {
        // Nothing changes unless both buttons are assigned.
        if (m_buttonSoundOff != null && m_buttonSoundOn != null)
        {
            if (SoundManager.GlobalAudioState)
            {
                m_buttonSoundOn.SetActive(true);
                m_buttonSoundOff.SetActive(false);
            }
            else
            {
                m_buttonSoundOn.SetActive(false);
                m_buttonSoundOff.SetActive(true);
            }
        }
    }
    //--------------------------------------------------------------------------------------------------//
    protected virtual void SetGUIAreas()
    {
        // Example on an 800x600 screen: x = -100, y = 10 and height = 50 become x = 700 and y =
        // 600 - 10 - 50 = 540. The conversion works in place, so subclasses build a fresh array
        // before calling this.
        for (int i = 0; i < m_GUIAreas.Length; i++)
        {
            if ( m_GUIAreas[i].x < 0 )
            {
                m_GUIAreas[i].x = Screen.width + m_GUIAreas[i].x;
            }

            m_GUIAreas[i].y = Screen.height - m_GUIAreas[i].y - m_GUIAreas[i].height;
        }
    }
    //--------------------------------------------------------------------------------------------------//
    protected bool GUIButton(Rect rect, GUIStyle style)
    {
        // The default click sound plays only on the frame the button is pressed.
        bool buttonClicked = GUI.Button(rect, string.Empty, style);
        if (buttonClicked)
        {
            SoundManager.PlayClickSound(SoundManager.ClickSound.Default);
        }
        return buttonClicked;
    }
    //--------------------------------------------------------------------------------------------------//
    protected bool GUIButton(Rect rect, string label)
    {
        bool buttonClicked = GUI.Button(rect, label);
        if (buttonClicked)
        {
            SoundManager.PlayClickSound(SoundManager.ClickSound.Default);
        }
        return buttonClicked;
    }
    //--------------------------------------------------------------------------------------------------//
    public float SetGUI(bool showGUI)
    {
        // A null slider means that no slider is left out.
        return SetGUI(showGUI, null);
    }
    //--------------------------------------------------------------------------------------------------//
    public float SetGUI(bool showGUI, GUISlider excludedSlider)
    {
        if (showGUI)
        {
            EnableGUI(excludedSlider);
        }
        else
        {
            DisableGUI(excludedSlider);
        }
        // Returns the blend time for both showing and hiding.
        return m_buttonBlendTime;
    }

    //--------------------------------------------------------------------------------------------------//
    public float SetGUI(bool showGUI, bool rollIn, GUISlider excludedSlider)
    {
        if (showGUI)
        {
            EnableGUI(excludedSlider);
        }
        else
        {
            // rollIn is used only when hiding.
            DisableGUI(excludedSlider, rollIn);
        }
        return m_buttonBlendTime;
    }

    //--------------------------------------------------------------------------------------------------//
    void Start()
    {
        // Start itself is not virtual, so subclasses hook in through OnStart.
        OnStart();
    }

    //--------------------------------------------------------------------------------------------------//
    public virtual void OnStart()
    {
        StartCoroutine(DelayedAudioGfxUpdate());
    }

    //--------------------------------------------------------------------------------------------------//
    IEnumerator DelayedAudioGfxUpdate()
    {
        // Waits one second before setting the button graphics.
        yield return new WaitForSeconds(1f);
        UpdateAudioGraphics();
    }
}
