/*
 * Keeps a smoothed frame-rate estimate; outside the editor without debug mode the component
 * removes itself in Start.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour
{
    private float m_lastTime;
    public float m_smoothValue = 20f;
    private float m_smoothFPS = 1f;

    void Start()
    {
        if (!Application.isEditor && !GameManager.DebugEnabled)
        {
            Debug.Log("Removing ShowFPS", this);
            Destroy(this);
        }
    }
	void Update ()
    {
        // Moves the estimate 1/m_smoothValue of the way toward the current rate, so 20 closes 5%
        // of the gap per frame.
        m_smoothFPS = Mathf.Lerp(m_smoothFPS, 1f / (Time.realtimeSinceStartup - m_lastTime), 1f / m_smoothValue);
        m_lastTime = Time.realtimeSinceStartup;
	}
}
