using UnityEngine;

public class InteractableMiniGameProgress : Interactable
{
	public int m_progressIndex;
}
