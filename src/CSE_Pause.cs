/*
 * Waits either a fixed number of seconds or the duration that was passed to the cutscene when it
 * started.
 */
using UnityEngine;
using System.Collections;

public class CSE_Pause : CSE_Base 
{
	public override string Get_bParam1 { get { return "Use Dynamic Duration"; } }
	/// <summary>
	/// In dynamic mode the duration label is empty, since the fixed value is not read there.
	/// </summary>
	public override string Get_fParam1 { get { return m_bParam1 ? string.Empty : "Duration"; } }

	public override string Name()
	{
		// Fixed mode shows the seconds; a value of 2 gives "Pause\n2 Sec".
		return "Pause\n" + (!m_bParam1 ? m_fParam1 + " Sec" : "Dynamic");
	}

	public override string FileName()
	{
		return "Pause_" + (!m_bParam1 ? "Time" : "Dynamic");
	}

	protected override void InitializeDefaultParams()
	{
		// The step is always blocking, whatever was serialized.
		m_blocking = true;
	}

	
	public override IEnumerator Run() {
		if(m_bParam1)
		{
			// This is the value given to StartCutscene; the parameterless overload passes -1.
			float customDuration = m_cutscene.GetCustomWaitDuration();
			Debug.Log("dyn pause length: " + customDuration);
			yield return new WaitForSeconds(customDuration);
		}
		else
		{
			yield return new WaitForSeconds(m_fParam1);
		}
	}
}
