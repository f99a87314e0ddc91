/*
 * Turns player input on or off and can hide or restore the in-game GUI, waiting a quarter second
 * after each GUI change. A static flag records whether any step hid the GUI, so an enabling step
 * restores the GUI only in that case.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CSE_Input : CSE_Base 
{
	public override string Get_bParam1 { get { return "Enable/Disable"; } }
	public override string Get_bParam2 { get { return "Enable CamScrolling"; } }
	public override string Get_bParam3 { get { return "Hide GUI"; } }

	public override string Name()
	{
		return "Input Toggler";
	}
	public override string FileName()
	{
		return "Input";
	}

	protected override void InitializeDefaultParams()
	{
		// Steps that hide the GUI are marked as blocking.
		m_blocking = m_bParam3;
	}

	static private bool s_guiHidden = false;
	public override IEnumerator Run() 
	{
		if(m_bParam1)
		{
			// On enable, the second flag is passed through to allow camera scrolling.
			InputManager.GetInstance().EnableInput(false, m_bParam2);
			if(s_guiHidden)
			{
				((StageIngame)GameManager.GetInstance.GetCurrentStage).SetGUI(true);
				yield return new WaitForSeconds(0.25f);
			}
			s_guiHidden = false;
		}
		else
		{
			InputManager.GetInstance().DisableInput();
			if(m_bParam3)
			{	
				((StageIngame)GameManager.GetInstance.GetCurrentStage).SetGUI(false);
				yield return new WaitForSeconds(0.25f);
			}
			// The OR keeps the flag set when an earlier step hid the GUI and this one does not.
			s_guiHidden |= m_bParam3;
		}
		yield break;
	}
}
