/*
 * Runs a hidden-object mini game. Initialize resets progress, wires the cutscenes, rebuilds the
 * GUI slots and starts IntroSequence, which waits for IntroComplete before running the base setup
 * and adding icon shadows. Each found object arrives as an Event, which counts progress and
 * updates an icon. At the maximum, Event calls TasksComplete, which hides the task and plays the
 * outro and then the win cutscene.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("MiniGames/Game: HiddenObjects")]
[RequireComponent(typeof(Cutscene), typeof(HiddenObjectsGUI))]
public class HiddenObjectsGame : MiniGame
{
	public int m_maxProgress;
	public InteractableMiniGameProgress[] m_hiddenObjects;
	public int[] m_cutsceneWinParameters;
	public bool m_randomWinParameter = false;
	
	private int m_currentProgress;
	private bool m_waitForIntro = false;
	
	void Awake()
	{
		for(int i = 0; i < m_hiddenObjects.Length; i++)
		{
			m_hiddenObjects[i].m_progressIndex = i;
		}
	}
	
	public override string GetMiniGameType()
	{
		return "Hidden Objects Game";
	}
		
	public override bool GameHasLockedScreen()
	{
		return false;
	}
	
	public void IntroComplete()
	{
		m_waitForIntro = false;
	}
	
	public override void TasksComplete()
	{
		m_gui.HideTask();
		StartCoroutine(OutroSequence());
		base.TasksComplete();
	}
	
	private IEnumerator OutroSequence()
	{
		m_gui.BounceIcons();
		
		yield return new WaitForSeconds(1.5f);
		
		m_gui.HideProgress();
		
		m_cutsceneWin.StartCutscene();
	}
	
	protected override void Initialize()
	{
		m_currentProgress = 0;
		
		if(m_maxProgress <= 0)
		{
			// Example: 5 icon slots and 8 hidden objects give a maximum of 5.
			m_maxProgress = Mathf.Min(MiniGameManager.GUIGroup.m_iconSlots.Length, m_hiddenObjects.Length);
		}
		
		if(this.m_cutsceneWin != null)
		{
			this.m_cutsceneWin.Initialize(this, "GameComplete");
		}
		
		if(this.m_cutsceneIntro != null)
		{
			// The string matches IntroComplete, the method that ends the wait in IntroSequence.
			this.m_cutsceneIntro.Initialize(this, "IntroComplete");
		}
		
		if(this.m_cutsceneWinParameters.Length <= 0)
		{
			this.m_cutsceneWinParameters = new int[1];
			// An empty list falls back to the win cutscene's own target parameter.
			this.m_cutsceneWinParameters[0] = this.m_cutsceneWin.m_targetParameter;
		}
		
		MiniGameManager.GUIGroup.CreateSlots(m_maxProgress);
		
		StartCoroutine(IntroSequence());
	}
	
	private IEnumerator IntroSequence()
	{
		if(m_cutsceneIntro != null)
		{
			m_waitForIntro = true;
			
			m_cutsceneIntro.StartCutscene();
			
			while(m_waitForIntro)
			{
				yield return null;
			}
		}
		
		if(m_triggerOnInitializeAndProgress != null)
		{
			m_triggerOnInitializeAndProgress.Trigger();
		}
		
		base.Initialize();
		
		m_gui.AddIconShadows(m_maxProgress);
	}
	
	protected override int GetCutsceneWinParameter()
	{
		int winParam = m_cutsceneWin.m_targetParameter;
		
		if(m_cutsceneWinParameters.Length > 0)
		{
			//get win parameter from array
			if(m_randomWinParameter)
			{
				int randIndex = Random.Range(0, m_cutsceneWinParameters.Length);
				winParam = m_cutsceneWinParameters[randIndex];
			}
			else
			{
				//win parameters are selected sequential
				int index = PlayerPrefs.GetInt(m_miniGameID + "_winParamIndex", 0);
				index ++;
				if(index >= m_cutsceneWinParameters.Length)
				{
					index = 0;
				}
				PlayerPrefs.SetInt(m_miniGameID + "_winParamIndex", index);
				
				winParam = m_cutsceneWinParameters[index];
			}
		}
		else
		{
			//default winparam...
			Debug.Log("No cutscene win params...");
		}
		
		
		
		return winParam;
	}
		
	protected override void Event(int eventIndex, int eventIcon) 
	{
		m_currentProgress++;
		
		if(m_currentProgress > 0)
		{
			TutorialManager.UserCancelledTutorial();
		}
		
		// Example with a maximum of 3: the first two events fire the progress trigger, and the
		// third completes the tasks. A fourth event returns early, leaving the GUI and m_progress
		// unchanged.
		if(m_currentProgress >= m_maxProgress)
		{
			if(m_currentProgress > m_maxProgress)
			{
				Debug.LogWarning("Illegal progress parameter in hiddenObjectGame... current value larger then max value");
				return;
			}
			
			TasksComplete();
		}
		else
		{
			if(m_triggerOnInitializeAndProgress != null)
			{
				m_triggerOnInitializeAndProgress.Trigger();
			}
		}
		
		// On the final event this runs after TasksComplete. The outro bounce waits half a second
		// before walking the icons, so it still bounces the icon added here.
		m_gui.SetProgress(eventIndex, eventIcon);
		
		m_progress = (float)m_currentProgress / (float)m_maxProgress;
	}	
}
