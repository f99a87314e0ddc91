/*
 * Starts a trip to the named stage. It first closes the child-protection dialog and then asks
 * GameManager to go to the stage with the chosen transition. The start sound plays only when that
 * request returns true.
 */
using UnityEngine;

public class StageTarget : MonoBehaviour {
	
	public string m_stageName;
	public Transition m_transitionObject;
	
	public AudioClip m_startSound;
	
	public void GotoStage()
	{
		ChildProtection.CloseDialog();

		if (GameManager.GetInstance.GotoStage (m_stageName, m_transitionObject))
		{
			SoundManager.PlayClip(m_startSound);
		}
	}
}
