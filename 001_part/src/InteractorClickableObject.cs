using UnityEngine;

public class InteractorClickableObject : Interactor
{
	public InteractableTarget[] m_receiverList;
}
