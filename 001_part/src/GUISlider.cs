using UnityEngine;

public class GUISlider : MonoBehaviour
{
	public bool m_isCurrentlyVisible = true;
	public bool m_useAutoHideTimeout = true;
	public bool m_partialAllowed = true;

	public bool IsTransitionActive { get { return false; } }

	public void Initialize() { }
	public void EnableGUI(bool force) { }
	public void DisableGUI(bool rollIn) { }
	public void ActivateSlider() { }
	public void DeactivateSlider() { }
	public void OnArrowButton() { }
}
