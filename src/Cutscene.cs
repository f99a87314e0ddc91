/*
 * Runs a list of cutscene steps one after another as coroutines, then tells a mini game by message
 * that the cutscene ended. Initialize sets the mini game and the message name. StartCutscene
 * stores an optional wait duration that pause steps read, marks the cutscene active and starts the
 * sequence. Steps look up their transform and interaction targets by index in the two lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Cutscene : MonoBehaviour {
	public string m_name;
	[SerializeField]
	public CSE_Base[] m_cseArray;
	public int m_targetParameter;
	public AnimationCurve m_cameraAnimCurve;
	
	private MiniGame m_notifyMiniGame;
	private string m_notifyMethod;
	private bool m_active;
	public bool Active
	{
		get{ return m_active; }
	}
	private float m_customWaitDuration;
	
	public List<Transform> m_cseTransformList;
	public List<InteractionBase> m_cseInteractionList;
	
	public void Initialize(MiniGame notifyGame, string notifyMethod)
	{
		m_notifyMiniGame = notifyGame;
		m_notifyMethod = notifyMethod;
	}

	public float GetCustomWaitDuration()
	{
		return m_customWaitDuration;
	}

	public void StartCutscene()
	{
		StartCutscene (-1);
	}

	public void StartCutscene(float waitDuration)
	{
		m_active = true;
		StartCoroutine(CutsceneSequence(waitDuration));
	}

	public void NotifyMiniGame(string message)
	{
		if (m_notifyMiniGame != null) {
			// RequireReceiver makes Unity log an error when no component on the target handles the
			// message.
			m_notifyMiniGame.SendMessage (message, SendMessageOptions.RequireReceiver);
		}
	}

	private void EndCutscene()
	{
		m_active = false;
		
		if (m_notifyMiniGame != null) {
			m_notifyMiniGame.SendMessage (m_notifyMethod, SendMessageOptions.RequireReceiver);
		}
	}

	IEnumerator CutsceneSequence(float customWaitDuration) 
	{
		// The duration is stored before any step runs, so dynamic pauses can read it.
		m_customWaitDuration = customWaitDuration;

		foreach(CSE_Base cse in m_cseArray)
		{
			yield return StartCoroutine(RunCutsceneElement(cse));
		}
		// Waits half a second after the last step before ending.
		yield return new WaitForSeconds(0.5f);
		EndCutscene();
	}
	
	IEnumerator RunCutsceneElement(CSE_Base cse)
	{
		// Binding happens on every run, so references and defaults are resolved again each time.
		cse.Initialize(this);
		yield return StartCoroutine(cse.Run());
		// After Run finishes, a blocking step also waits until its active flag is cleared.
		if(cse.m_blocking)
		{
			while(cse.m_isActive)
			{
				yield return null;
			}
		}
	}
}
