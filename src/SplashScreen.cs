/*
 * Draws a full-screen splash for at least m_showTime seconds of real time, waits until the game
 * manager reports the initial stage loaded, then fades it out over m_blendTime seconds and removes
 * itself.
 */
using System.Collections;
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
    public Texture2D m_splashTexture_de;

    public float m_blendTime = 1;
    public float m_showTime = 3;
    public float m_blackTime = 0.5f;

    private float m_brightness = 1;

    private float m_blendValue;
    private bool m_showSplash;
    private Texture2D m_localSplash;

    private void Awake()
    {

		m_localSplash = m_splashTexture_de;
        if (m_localSplash == null)
        {
            enabled = false;
            Debug.LogWarning("Missing splash screen!");
        }

        StartCoroutine(StartSplashSequence());
    }

    private IEnumerator StartSplashSequence()
    {
        m_showSplash = true;
        m_blendValue = 1;
        float t = Time.realtimeSinceStartup;
        while (t + m_showTime > Time.realtimeSinceStartup)
        {
            yield return null;
        }

        while (!GameManager.GetInstance.FinishedLoadingInitialStage)
        {
            yield return 0;
        }

        GameManager.GetInstance.LoadingFinishedFeedback();

        t = Time.realtimeSinceStartup;
        while (m_blendValue > 0)
        {

            // Subtracts the real time since the last step divided by m_blendTime, so with 1 second
            // the alpha falls from 1 to 0 in about a second whatever the time scale.
            m_blendValue -= (1f / m_blendTime) * (Time.realtimeSinceStartup - t);
            t = Time.realtimeSinceStartup;
            yield return true;
        }

        // Clamps the overshoot below zero and stops drawing a frame before the component is
        // destroyed.
        m_blendValue = 0;
        m_showSplash = false;
        enabled = false;
        yield return true;
        Destroy(this);
    }


    private void OnGUI()
    {
        if (m_showSplash)
        {
            GUI.color = new Color(m_brightness, m_brightness, m_brightness, m_blendValue);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_localSplash, ScaleMode.ScaleAndCrop, true);
            GUI.color = Color.white;
        }
    }
}
