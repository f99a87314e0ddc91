using System.Collections;
using UnityEngine;

/// <summary>
/// A tap (press and release on this object) is a Start event for every receiver, routed by the
/// target's Start2Start/Start2Stop/Start2Reset flags after its delay, with its parameter.
/// </summary>
public class InteractorClickableObject : Interactor
{
	public InteractableTarget[] m_receiverList;

	public override void InputReleased(bool onSameObject)
	{
		if (!onSameObject) return;
		for (int i = 0; i < m_receiverList.Length; ++i)
		{
			if (m_receiverList[i] != null && m_receiverList[i].m_receiver != null)
			{
				StartCoroutine(DelayedTrigger(m_receiverList[i]));
			}
		}
	}

	private IEnumerator DelayedTrigger(InteractableTarget target)
	{
		// As in Interactable, readiness is checked before the delay.
		if (!target.m_receiver.CheckSyncronizedInteractables()) yield break;
		if (target.m_delay > 0)
		{
			yield return new WaitForSeconds(target.m_delay);
		}
		if (target.m_Start2Start) target.m_receiver.InteractablePlay(target.m_parameter, 0);
		if (target.m_Start2Stop) target.m_receiver.InteractableStop(0);
		if (target.m_Start2Reset) target.m_receiver.InteractableReset(0);
	}
}
