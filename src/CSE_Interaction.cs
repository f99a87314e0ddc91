/*
 * Triggers an interaction on its target with the integer parameter. It can first send
 * OnCutsceneTriggerEvent to the mini game registered with the owning cutscene. Its display name
 * and file name include the target's name.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CSE_Interaction : CSE_Base {
	public override string Get_bParam1 { get { return "Send OnCutsceneTriggerEvent"; } }
	public override string Get_blockParam { get { return "Block while running"; } }
	public override string Get_iParam { get { return "Interactable Parameter"; } }
	public override string Get_iaTarget { get { return "Interaction Target"; } }
	public override string Name()
	{
		if (m_iaTarget != null) {
			return "Interaction\n" + m_iaTarget.m_name;
		} else {
			return "Interaction\n(unassigned)";
		}
	}
	public override string FileName()
	{
		if (m_iaTarget != null) {
			return "Interaction_" + m_iaTarget.m_name;
		} else {
			return "Interaction_unassigned";
		}
	}

	protected override void InitializeDefaultParams()
	{
	}

	public override IEnumerator Run() 
	{
		// The notification goes out before the target is triggered. If the step was bound with
		// Initialize() instead of Initialize(c), only the error is logged.
		if(m_bParam1)
		{
			if(m_cutscene != null)
			{
				m_cutscene.NotifyMiniGame("OnCutsceneTriggerEvent");
			}
			else
			{
				Debug.LogError("Cannot send OnCutsceneTriggerEvent, because m_cutscene == null");
			}
		}

		// An unassigned target is skipped without a message.
		if (m_iaTarget != null) {
			m_iaTarget.Trigger(m_iParam);
		}
		yield break;
	}
}
