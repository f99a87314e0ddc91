using UnityEngine;

public class InteractableMiniGameLauncher : Interactable
{
	public MiniGamePlaceholder m_targetGame;
	public int m_launchParameter;

	public void ShowAndEnable(bool animate) { }
	public void HideAndDisable(bool animate) { }
}
