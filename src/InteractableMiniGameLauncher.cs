using UnityEngine;

/// <summary>
/// Sits on the root of a minigame launch icon; the icon's ClickArea routes a tap here, which
/// starts the target game with this icon's launch parameter.
/// </summary>
public class InteractableMiniGameLauncher : Interactable
{
	public MiniGamePlaceholder m_targetGame;
	public int m_launchParameter;

	public void ShowAndEnable(bool animate)
	{
		SetShown(true);
		if (animate)
		{
			SimpleAnimations.PloppIn(transform, 0.3f);
		}
	}

	public void HideAndDisable(bool animate)
	{
		SetShown(false);
	}

	public override void InteractablePlay(int param, int traceDepth)
	{
		MiniGame.s_launchParameter = m_launchParameter;
		MiniGameManager.StartMiniGame(m_targetGame.m_minigameID);
		base.InteractablePlay(param, traceDepth);
	}
}
