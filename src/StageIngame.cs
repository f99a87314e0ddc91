/*
 * Implements the in-game stage, which keeps one static instance and a static list of GUISlider
 * objects. Sliders add themselves through RegisterGUISlider. OnStart initializes each of them,
 * EnableGUI and DisableGUI forward to every slider except the excluded one, and OnDisable empties
 * the list. The back and overview buttons act only when no slider is in transition, the GUI is not
 * hidden and input is enabled; they then call GameManager according to its current state. The
 * static GUICamera and UpdatetGUIAreas go through the instance stored in Initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageIngame : Stage
{
    // in seconds
    public float m_cameraAnimationTime = 3.5f;
    /// <summary>
    /// EnableOverview hides this element and DisableOverview shows it again.
    /// </summary>
    public GameObject m_blendElement;
    public Camera m_GUICamera;

    //--------------------------------------------------------------------------------------------------//		
    [SerializeField]
    private string m_stageName = string.Empty;

    /// <summary>
    /// Set in Initialize, so the most recently initialized stage wins; the static accessors need it
    /// to be set first.
    /// </summary>
    private static StageIngame s_instance;

    /// <summary>
    /// When true, SetGUIAreas uses the narrower 60-pixel hit area instead of the 300-pixel one.
    /// </summary>
    private bool m_guiHidden;
    /// <summary>
    /// Shared by all instances and null until the first registration.
    /// </summary>
    private static List<GUISlider> s_guiSlider;

    //--------------------------------------------------------------------------------------------------//		
    // some more hacking
    //--------------------------------------------------------------------------------------------------//		
    public static void RegisterGUISlider(GUISlider slider)

    {
        // The list is created on the first registration.
        if (s_guiSlider == null)
        {
            s_guiSlider = new List<GUISlider>();
        }

        // Nothing prevents duplicates, so a slider registered twice is added twice.
        s_guiSlider.Add(slider);

        // Drops every null entry, whether it was just added or left over.
        while (s_guiSlider.Contains(null))
        {
            s_guiSlider.Remove(null);
        }
    }

    //--------------------------------------------------------------------------------------------------//		
    public static bool IsAnyGUISliderActive
    {
        get
        {
            bool isSliderActive = false;
            // Needs at least one registration first, since the list starts out null.
            for (int i = 0; i < s_guiSlider.Count; i++)
            {
                // Ignore null entries!
                if (s_guiSlider[i] != null)
                {
                    // Becomes true as soon as any non-null slider reports a running transition.
                    isSliderActive = isSliderActive || s_guiSlider[i].IsTransitionActive;
                }
            }

            return isSliderActive;
        }
    }
    //--------------------------------------------------------------------------------------------------//		
    public static Camera GUICamera
    {
        get
        {
            // Requires Initialize to have run on some instance.
            return s_instance.m_GUICamera;
        }
    }
    //--------------------------------------------------------------------------------------------------//		
    public static void UpdatetGUIAreas(bool guiHidden)
    {
        // The flag is stored first because SetGUIAreas reads it to choose the rectangle width.
        s_instance.m_guiHidden = guiHidden;
        s_instance.SetGUIAreas();
    }
    //--------------------------------------------------------------------------------------------------//
    public void SetStageName(string newName)
    {
        m_stageName = newName;
    }
    //--------------------------------------------------------------------------------------------------//		
    public string GetStageName
    {
        get
        {
            return m_stageName;
        }
    }
    //--------------------------------------------------------------------------------------------------//		
    protected override void Initialize()
    {
        // Returns on a repeated call, leaving the instance and camera as they are.
        if (m_initialized)
        {
            return;
        }

        // Registers this object as the static instance used by GUICamera and UpdatetGUIAreas.
        s_instance = this;

        if (m_stageName == string.Empty)
        {
            Debug.LogError("Stage name not defined!", this);
        }

        // Places the camera at the start of the menu path before the stage shows.
        iTweenCameraAnimator.GetInstance.SetToPathStart("Menu", "MenuLookAt", gameObject);

        SetGUIAreas();

        base.Initialize();
    }
    //--------------------------------------------------------------------------------------------------//
    public override void OnStart()
    {
        // Requires at least one registered slider, since the list is null until then.
        foreach (GUISlider slider in s_guiSlider)
        {
            slider.Initialize();
        }

        base.OnStart();
    }

    //--------------------------------------------------------------------------------------------------//
    private void OnDisable()
    {
        // Empties the shared list, so sliders must register again before the next OnStart.
        s_guiSlider.Clear();
    }
    //--------------------------------------------------------------------------------------------------//
    public void OnBackButton()
    {
        // All three conditions must hold, so presses during a slider transition, with the GUI
        // hidden or with input turned off do nothing.
        if (!IsAnyGUISliderActive && !m_guiHidden && InputManager.GetInstance().m_inputEnabled)
        {
            SoundManager.PlayClickSound(SoundManager.ClickSound.Ingame);

            if (GameManager.GetInstance.GameState == GameManager.GameStates.Overview)
            {
                // The second argument is true when leaving from the overview and false in the
                // branch below, when leaving from the stage itself.
                GameManager.GetInstance.ReturnToMenu(m_stageName, true);
            }

            if (GameManager.GetInstance.GameState == GameManager.GameStates.Stage)
            {
                GameManager.GetInstance.ReturnToMenu(m_stageName, false);
            }
        }
    }
    //--------------------------------------------------------------------------------------------------//
    public void OnOverviewButton()
    {
        if (!IsAnyGUISliderActive && !m_guiHidden && InputManager.GetInstance().m_inputEnabled)
        {
            SoundManager.PlayClickSound(SoundManager.ClickSound.Ingame);

            if (GameManager.GetInstance.GameState == GameManager.GameStates.Overview)
            {
                // From the overview this goes back to the stage; from the stage, the next branch
                // opens the overview.
                GameManager.GetInstance.ReturnFromOverview();
            }

            if (GameManager.GetInstance.GameState == GameManager.GameStates.Stage)
            {
                GameManager.GetInstance.GotoOverview();
            }
        }
    }
    //--------------------------------------------------------------------------------------------------//
    public void EnableOverview()
    {

        if (m_blendElement != null)
        {
            // The element is hidden while the overview shows.
            m_blendElement.SetActive(false);
        }
    }
    //--------------------------------------------------------------------------------------------------//
    public void DisableOverview()
    {
        if (m_blendElement != null)
        {
            m_blendElement.SetActive(true);
        }
    }
    //--------------------------------------------------------------------------------------------------//		
    protected override void SetGUIAreas()
    {
        // A fresh array keeps the base conversion from running twice. Example on a 1024x768 screen
        // with the GUI shown: Rect(724, 0, 300, 145) gets y = 768 - 0 - 145 = 623.
        m_GUIAreas = new Rect[1];

        if (m_guiHidden)
        {
            // top right
            m_GUIAreas[0] = new Rect(Screen.width - 60, 0, 60, 145);
        }
        else
        {
            // top right
            m_GUIAreas[0] = new Rect(Screen.width - 300, 0, 300, 145);
        }

        base.SetGUIAreas();
    }
    //--------------------------------------------------------------------------------------------------//
    protected override void EnableGUI(GUISlider excludedSlider)
    {
        foreach (GUISlider slider in s_guiSlider)
        {
            // The excluded slider is left unchanged and only logged.
            if (slider != excludedSlider)
            {
                slider.EnableGUI(false);
            }
            else
            {
                Debug.Log("Enable - Excluding slider: " + excludedSlider.gameObject.name, excludedSlider);
            }
        }
    }
    //--------------------------------------------------------------------------------------------------//
    protected override void DisableGUI(GUISlider excludedSlider, bool rollIn)
    {
        foreach (GUISlider slider in s_guiSlider)
        {
            if (slider != excludedSlider)
            {
                // rollIn is passed on to each slider unchanged.
                slider.DisableGUI(rollIn);
            }
            else
            {
                Debug.Log("Disable - Excluding slider: " + excludedSlider.gameObject.name, excludedSlider);
            }
        }
    }
}
