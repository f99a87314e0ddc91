using UnityEngine;

/// <summary>
/// Fingers are handled in data-slots and keep track about clicked objects: "Interactors"
/// </summary>
public class Finger
{
	/// <summary>
	/// −1 marks a free slot that belongs to no touch.
	/// </summary>
	public int m_fingerID = -1;  // ID in finger array (corresponds to Touch.fingerId)
	public float m_positionX = 0.0f;  // raw coordinates, absolut on screen
	public float m_positionY = 0.0f;
	public float m_clickPositionX = 0.0f;  // raw coordinates of click position, absolut on screen
	public float m_clickPositionY = 0.0f;
	public float m_movementX = 0.0f; // raw movement relation since last move, already multiplied with sensivity
	public float m_movementY = 0.0f;
	public InputManager.ClickState m_state; // can be idle, holding or released
	/// <summary>
	/// Only one finger at a time holds camera control; only that finger may link an interactor.
	/// </summary>
	public bool m_hasCameraControl = false;   // a finger with this flag true is the only finger allowed to be a linkerd interactor (for performance)
	public Interactor m_interactorLink = null; // pointer to interactor on which finger was clicked (like buttons etc.)
}
