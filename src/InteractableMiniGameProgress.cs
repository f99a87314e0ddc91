using UnityEngine;

/// <summary>
/// A hidden object of a minigame: played (found) once, it reports its progress event under the id of
/// the minigame above it to the running game and hides until the next game start.
/// </summary>
public class InteractableMiniGameProgress : Interactable
{
	public int m_progressIndex;

	// Index of the icon texture the GUI shows for this object.
	[SerializeField]
	private int m_iconIndex = 0;

	private bool m_found = false;

	public override void InteractablePlay(int param, int traceDepth)
	{
		MiniGame current = MiniGameManager.CurrentGame;
		if (m_found || current == null) return;

		m_found = true;
		MiniGame owner = GetComponentInParent<MiniGame>();
		current.TriggerEvent(owner != null ? owner.m_miniGameID : null, m_progressIndex, m_iconIndex);
		SetShown(false);
		base.InteractablePlay(param, traceDepth);
	}

	// Broadcast by MiniGame.StartGame.
	void ResetMiniGameProgress()
	{
		m_found = false;
		SetShown(true);
	}
}
