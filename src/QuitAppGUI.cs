/*
 * Shows and hides a quit confirmation built from this object's children, hiding the tutorial and
 * enabling a registered GUI collider while it is open, and quits after a short paused delay. A
 * static instance set in Start backs IsVisible, which reads false until then.
 */
using UnityEngine;
using System.Collections;

public class QuitAppGUI : MonoBehaviour 
{
    [SerializeField]
    private RegisterGUICollider m_regGUICollider;
	
	static QuitAppGUI s_instance = null;

    private bool m_isVisible = false;

    private bool m_tutVisible = false;

    public static bool IsVisible
    {
        get{ if(s_instance != null) return s_instance.m_isVisible; else return false;}
    }

    // Use this for initialization
    void Start () 
    {	
		s_instance = this;
		
        CancelQuitDialog();
    }

    public void QuitApp()
    {
        StartCoroutine(QuitSequence());
    }

    public void ShowQuitDialog()
    {
        if(m_isVisible)
        {
            CancelQuitDialog();
            return;
        }
        for(int i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
        // The result of HideTutorial is kept so that CancelQuitDialog calls ShowTutorial only when
        // that result was true.
        m_tutVisible = TutorialManager.HideTutorial();
        m_regGUICollider.Enable();
        m_isVisible = true;
    }

    public void CancelQuitDialog()
    {
        for(int i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        if(m_tutVisible)
        {
            TutorialManager.ShowTutorial();
        }
        m_regGUICollider.Disable();
        m_isVisible = false;
    }

    private IEnumerator QuitSequence()
    {
        Time.timeScale = 0.0f;
        // Frames still advance while timeScale is 0, so these yields wait four frames before Quit
        // is called.
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        Application.Quit();
        yield return null;
        Time.timeScale = 1.0f;
        CancelQuitDialog();
    }
}
