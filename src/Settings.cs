/*
 * Holds the depth-scaling settings and keeps a static reference to the first instance enabled,
 * which later instances never replace.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
    public int MaxOrderIndex = 5;
    public float MinDepthScaling = 0.75f;
    public float MaxDepthScaling = 0.35f;
    private static Settings m_instance = null;
    void OnEnable()
    {
        if (m_instance == null)
        {
            m_instance = this;
        }
    }
    public static Settings Instance
    {
        get
        {
            return m_instance;
        }
    }
}
