/*
 * Registers this object's collider with the InputManager against a GUI camera, turns the collider
 * component off, and, when m_autoEnable is set, switches it on through
 * InputManager.SetGUIColliderActivity. Register only logs a warning when the collider or the
 * camera is missing.
 */
using UnityEngine;

public class RegisterGUICollider : MonoBehaviour 
{

    public Camera m_guiCamera;
    public bool m_autoEnable = true;

	// Use this for initialization
	void Start () 
    {
        Register();
        collider.enabled = false;
        if(m_autoEnable)
        {
            Enable();
        }
	}

    public void Register()
    {
        if(collider != null && m_guiCamera != null)
        {
            InputManager.GetInstance().RegisterGUICollider(collider, m_guiCamera);
        }
        else
        {
            Debug.LogWarning("Cannot register GUICollider, missing reference!", this);
        }
    }

    public void Enable()
    {
        InputManager.GetInstance().SetGUIColliderActivity(collider, true);
    }

    public void Disable()
    {
        InputManager.GetInstance().SetGUIColliderActivity(collider, false);
    }
}
