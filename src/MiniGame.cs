/*
 * Base class for a mini game. StartGame copies the static launch parameter, picks a sub-game index
 * either from it or from a counter stored in PlayerPrefs, resets progress on child components,
 * registers itself as the manager's current game and then calls Initialize. Progress arrives
 * through TriggerEvent, which passes it to the subclass's Event only when the given ID matches
 * m_miniGameID. TasksComplete sets progress to full and saves either the next sub-game or the
 * unlock level, keyed by the game ID. GameComplete and CancelGame both finish through EndGame,
 * which stops coroutines, hides the GUI and tells the manager the game is over.
 */
using UnityEngine;

public abstract class MiniGame : MonoBehaviour
{
	/// <summary>
	/// Set before StartGame; each game copies it when it starts.
	/// </summary>
	public static int s_launchParameter;

	//interface
	public Cutscene m_cutsceneIntro;
	public Cutscene m_cutsceneWin;
	public MiniGameGUI m_gui;
	public string m_miniGameID;
	public bool m_editorInitialized = false;
	public InteractionBase m_triggerOnInitializeAndProgress;
	public InteractorClickableObject[] m_triggeringClickableObject;
	public InteractionBase m_triggerWhenCancelled;
	public int m_triggerCancelParameter;
	public Vector3[] m_iconPositions;
	
	//internal
	protected float m_progress;
	protected int m_retryCount;
	protected int m_subGameIndex;
	protected int m_launchParameter;
	
	//debug vars
	private float debugTimeout;
	private bool debugTimeoutActive;
	
	public abstract string GetMiniGameType();
	public abstract bool GameHasLockedScreen();
		
	public bool m_externalTriggeredSeletection = true;
	
	
//------ PROPERTIES -----------------------//
	public string GetID { get{return m_miniGameID;} }
	/// <summary>
	/// Progress as a whole percentage, 0.5 gives 50.
	/// </summary>
	public int GetProgress {get{return Mathf.RoundToInt(m_progress*100);}}
	public int RetryCount 
	{
		get{return this.m_retryCount;}
		set{ this.m_retryCount = value; }
	}
//---//	
	
	
	protected abstract void Event(int eventIndex, int eventIcon);
	
//------ PUBLIC INTERFACE -----------------//	
	public void TriggerEvent(string miniGameID, int eventIndex, int eventIcon)
	{
		// A mismatched ID is only logged, so progress sent for another game never reaches Event.
		if(miniGameID == m_miniGameID)
		{
			Event(eventIndex, eventIcon);
		}
		else
		{
			Debug.LogWarning("Invalid MiniGameProgress triggered... minigame ("+miniGameID+") not active!!", this);
		}
	}
	
	/// <summary>
	/// The launch parameter is copied before the sub-game index is chosen from it, and Initialize
	/// runs last, so a subclass starts with progress at 0 and CurrentGame already set.
	/// </summary>
	public void StartGame()
	{
		InputManager.GetInstance().DisableInput();
		
		m_launchParameter = s_launchParameter;
		
		if(m_externalTriggeredSeletection)
		{
			// Negative launch parameters become sub-game 0.
			m_subGameIndex = Mathf.Max(0, m_launchParameter);
		}
		else
		{
			m_subGameIndex = PlayerPrefs.GetInt(m_miniGameID + "_nextSubgame", 0);
		}
				
		TutorialManager.UserCancelledTutorial();
		// Reaches every component on this object and its children that has a ResetMiniGameProgress
		// method.
		BroadcastMessage("ResetMiniGameProgress");
		MiniGameManager.CurrentGame = this;
		m_progress = 0;		
		Initialize();
	}
	
	public void EndGame()
	{
		StopAllCoroutines();
		// The win cutscene is stopped without a null check, unlike the intro cutscene.
		m_cutsceneWin.StopAllCoroutines();
		if(m_cutsceneIntro != null)
		{
			m_cutsceneIntro.StopAllCoroutines();
		}
		
		m_gui.HideProgress();
		m_gui.HideTask();
		
		MiniGameManager.EndMiniGame();
	}
	
	public virtual void CancelGame()
	{
        if(this.m_triggerWhenCancelled != null)
		{
			this.m_triggerWhenCancelled.Trigger(this.m_triggerCancelParameter);
		}
		
		EndGame();
	}
	
	public virtual void TasksComplete()
	{
		InputManager.GetInstance().DisableInput();
		
		if(GameManager.DebugEnabled)
		{
			Debug.Log("Base TasksComplete");
		}
		
		m_progress = 1;
		SoundManager.PlayWinSound(0);
		// Internally chosen games advance a sub-game counter, while externally launched games
		// raise the stored unlock level.
		if(!m_externalTriggeredSeletection)
		{
			StoreNextLaunchParam();
		}
		else
		{
			int storedUnlockLevel = PlayerPrefs.GetInt(m_miniGameID + "_unlockLevel", 0);
			
			// Unlocks the next level, capped at the last icon position and never lowered. With
			// launch 1, 4 positions and a stored 0, the stored value becomes 2.
			int unlockLevel = Mathf.Max(storedUnlockLevel, Mathf.Min(m_iconPositions.Length-1, m_launchParameter + 1));
			Debug.Log("Storing player progress: "+unlockLevel);
			PlayerPrefs.SetInt(m_miniGameID + "_unlockLevel", unlockLevel);
		}
	}
	
	public virtual void GameComplete()
	{
		if(GameManager.DebugEnabled)
		{
			Debug.Log("Base GameComplete");
		}

		EndGame();
	}
	
	private void StoreNextLaunchParam()
	{
		// StartGame reads this value back on the next launch; nothing here wraps it, so each
		// completion raises it by one.
		PlayerPrefs.SetInt(m_miniGameID + "_nextSubgame", m_subGameIndex + 1);
	}
	
	protected virtual void Initialize()
	{
		if(GameManager.DebugEnabled)
		{
			Debug.Log("Base initialize");
		}

		m_gui.Initialize();
		m_gui.ShowProgress();
		m_gui.ShowTask();
	}
	
	/// <summary>
	/// Subclasses override this to choose which win cutscene variant plays; the base returns 0.
	/// </summary>
	protected virtual int GetCutsceneWinParameter()
	{
		return 0;
	}
	
	/// <summary>
	/// The length of m_iconPositions also caps the unlock level stored in TasksComplete.
	/// </summary>
	void OnDrawGizmos()
	{
		for(int i = 0; i < m_iconPositions.Length; i++)
		{
			Gizmos.DrawIcon(m_iconPositions[i], "minigameIcon.png", true);
		}
	}
	
	void Update()
	{
	}
}
