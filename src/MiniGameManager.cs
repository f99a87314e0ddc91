/*
 * Keeps the registry of minigame placeholders and controls starting, ending, enabling and
 * disabling them. Static methods reach one scene instance through FindInstance, which caches the
 * first instance found. Placeholders register at runtime and each gets clickable launcher icons.
 * Enabling and disabling switch the on and off buttons and the launchers, and fire each
 * placeholder's init trigger. Starting a game first ends any current one, updates the retry count,
 * hides the launchers, blocks disabling for one second and turns off input. The game then sets
 * CurrentGame, and EndCurrent unloads its bundle and restores input and launchers. The Editor_
 * methods keep a separate MiniGame list and swap it out during export.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Game manager for hidden object minigames that are registered here.
/// </summary>
[AddComponentMenu("MiniGames/Manager")]
public class MiniGameManager : MonoBehaviour {
	/// <summary>
	/// Seconds within which restarting the same unfinished game counts as a retry.
	/// </summary>
	private const float c_retryTimeLimit = 10f;

	private static MiniGameManager s_instance = null;
	static public MiniGame CurrentGame { 
		get { 
			if(FindInstance() && s_instance.m_currentMiniGame != null) {
				return s_instance.m_currentMiniGame;
			}
			return null;
		}
		set {
			if(FindInstance()) {
				if(s_instance.m_currentMiniGame != null) {
					Debug.LogError("CurrentMiniGame is not null... might me another game active. This is ignored for now...");
				} 
				// Replaces any game already set and copies the retry count worked out in
				// StartMiniGame onto the new game.
				s_instance.m_currentMiniGame = value;
				s_instance.m_currentMiniGame.RetryCount = s_instance.m_retry;
			} else {
				Debug.LogError("Cannot set current minigame... MiniGameManager instance not found!");
			}
		}
	}

	[SerializeField]
	private MiniGamePlaceholder[] m_allMiniGames; //holds the list of all well known minigames. each minigame is registering itself here.
	[SerializeField]
	private MiniGameGUIGroupInfo m_guiGroupInfo;
	[SerializeField]
	private GameObject m_onButton;
	[SerializeField]
	private GameObject m_offButton;
	[SerializeField]
	private MiniGame[] m_editorAllMiniGames; //holds the list of all well known minigames. Editor only -> MiniGames are registered via EditorWindow.

	/// <summary>
	/// Enabling has no effect until this is true; Start sets it from tutorial progress, and
	/// UnlockMiniGames can also set it.
	/// </summary>
	private bool m_miniGamesUnlocked = false;
	private bool m_minigamesEnabled = true;
	/// <summary>
	/// Stored preference, loaded in Awake and written through MiniGamesGlobalEnabled, while
	/// m_minigamesEnabled holds the current session state.
	/// </summary>
	private bool m_minigamesGlobalEnabled = true; // user wants to have minigames enabled by default
	private MiniGame m_currentMiniGame = null;
	private List<InteractableMiniGameLauncher> m_launcher;
	private int m_retry = 0;
	private string m_lastMiniGameID = null;
	/// <summary>
	/// Starts far in the past so the first start never falls inside the retry window.
	/// </summary>
	private float m_lastMiniGameEndTime = -1000;
	private MiniGame[] m_tempExportList = null; //editor only

	private Transform m_bannerTransform = null;
	private Vector3 m_bannerOffsetBasePosition = new Vector3();
	/// <summary>
	/// True for one second after a game starts, and DisableMinigames does nothing during that time.
	/// </summary>
	private bool m_disableDeactivatorTimeout = false;

	#region public manager interface
	static public void UnlockMiniGames() {
		// Acts only while minigames are enabled, and passes no overwrite, so a stored "off"
		// preference still keeps them off.
		if(FindInstance() && s_instance.m_minigamesEnabled) {
			s_instance.m_miniGamesUnlocked = true;
			EnableMinigames (true, false);
		}
	}

	private bool MiniGamesGlobalEnabled {
		get { 
			return m_minigamesGlobalEnabled;
		}
		set {
			PlayerPrefs.SetInt("minigamesGlobalEnabled", (value ? 1 : 0));
			m_minigamesGlobalEnabled = value;
		}
	}
	
	static public void EnableMinigames(bool initMiniGame, bool overwrite) {
		if(FindInstance()) {
			// Without overwrite, a stored "off" wins; with overwrite, the call also stores "on".
			if(!overwrite && !s_instance.MiniGamesGlobalEnabled) {
				return;
			}

			if (overwrite) {
				s_instance.MiniGamesGlobalEnabled = true;
			}

			// While locked, only the preference can change.
			if(s_instance.m_miniGamesUnlocked) {
				s_instance.m_minigamesEnabled = true;

				if(s_instance.m_onButton != null) {
					s_instance.m_onButton.SetActive(true);
				}
				if(s_instance.m_offButton != null) {
					s_instance.m_offButton.SetActive(false);
				}

				// When there is no minigame active, show the launch icon
				if(s_instance.m_currentMiniGame == null) {
					foreach (InteractableMiniGameLauncher launcher in s_instance.m_launcher) {
						launcher.ShowAndEnable(true);
					}
				}
			
				if(initMiniGame) {
					for (int i = 0; i < s_instance.m_allMiniGames.Length; ++i) {
						MiniGamePlaceholder cur = s_instance.m_allMiniGames[i];
						if(cur != null && cur.m_triggerToInitMiniGame != null) {
							cur.m_triggerToInitMiniGame.Trigger(cur.m_triggerToInitMiniGameParameter);
						}
					}				
				}
			} 
		}
	}

	static public void DisableMinigames(bool cancelCurrentGame, bool initMiniGame, bool overwrite) {
		// Ignored inside the one-second window after a start, so a disable arriving right then
		// cannot cancel the new game.
		if(FindInstance() && !s_instance.m_disableDeactivatorTimeout ) {
			s_instance.m_minigamesEnabled = false;

			if (overwrite) {
				s_instance.MiniGamesGlobalEnabled = false;
			}

			foreach (InteractableMiniGameLauncher launcher in s_instance.m_launcher) {
				launcher.HideAndDisable(true);
			}

			if(s_instance.m_onButton != null) {
				s_instance.m_onButton.SetActive(false);
			}
			if(s_instance.m_offButton != null) {
				s_instance.m_offButton.SetActive(true);
			}

			if(cancelCurrentGame && s_instance.m_currentMiniGame != null) {
				s_instance.m_currentMiniGame.CancelGame();
			}

			if(initMiniGame) {
				for (int i = 0; i < s_instance.m_allMiniGames.Length; ++i) {
					if(s_instance.m_allMiniGames[i] != null && s_instance.m_allMiniGames[i].m_triggerToInitMiniGame != null) {
						s_instance.m_allMiniGames[i].m_triggerToInitMiniGame.Trigger(s_instance.m_allMiniGames[i].m_triggerToInitMiniGameParameter);
					}
				}				
			}
		} 
	}

	static public void StartMiniGame(string minigameID) {
		if(FindInstance()) {
			// An unknown ID yields null, which StartMiniGame logs.
			s_instance.StartMiniGame(s_instance.FindMiniGame(minigameID));
		} 
	}

	static public void EndMiniGame() {
		if(FindInstance()) {
			s_instance.EndCurrent();
		}
	}

	static public void RegisterPlaceholder(MiniGamePlaceholder placeholder) {
		if(FindInstance()) {
			// Null entries are dropped before appending; there is no duplicate check, so a
			// placeholder registered twice is listed twice and gets a second set of icons.
			List<MiniGamePlaceholder> tempList = new List<MiniGamePlaceholder>(s_instance.m_allMiniGames);
			while(tempList.Contains(null)) {
				tempList.Remove(null);
			}
			tempList.Add(placeholder);
			s_instance.m_allMiniGames = tempList.ToArray();
			s_instance.CreateMiniGameLaunchIcon (placeholder);
		}
	}

	//register a new minigame (only called in editor)
	static public bool Editor_AddMiniGame(ref MiniGame newGame) {
		if(FindInstance()) {
			if(s_instance.m_editorAllMiniGames == null) {
				s_instance.m_editorAllMiniGames = new MiniGame[0];
			}
			List<MiniGame> tempList = new List<MiniGame>(s_instance.m_editorAllMiniGames);

			// make sure the new game has a unique ID if ID is empty or used
			bool needsNewID = true;
			while(needsNewID) {
				// Int Random.Range excludes 9999, so IDs run from miniGame_1000 to miniGame_9998.
				// The loop assigns an ID only when the current one is empty. If another listed
				// game uses the same ID, the ID is cleared and the loop runs again, so a unique
				// non-empty ID is kept and a clashing one is replaced.
				string newMiniGameID = "miniGame_" + UnityEngine.Random.Range(1000, 9999);
				if(newGame.m_miniGameID == string.Empty) {
					newGame.m_miniGameID = newMiniGameID;
				}
				
				needsNewID = false;
				for(int i = 0; i < s_instance.m_editorAllMiniGames.Length; ++i) {
					// Comparing instance IDs lets a game that is already listed be added again
					// without clashing with itself.
					if(s_instance.m_editorAllMiniGames[i].m_miniGameID == newGame.m_miniGameID && s_instance.m_editorAllMiniGames[i].GetInstanceID() != newGame.GetInstanceID()) {
						needsNewID = true;
					}
				}
				if(needsNewID) {
					newGame.m_miniGameID = string.Empty;
				}
			}

			//if guiGO was assigned...
			MiniGameGUI gui = newGame.GetComponent<MiniGameGUI>();
			if(gui != null) {
				newGame.m_gui = gui;
			}
			
			//set minigame init 
			newGame.m_editorInitialized = true;
			
			if(!tempList.Contains(newGame)) {
				tempList.Add(newGame);
			}
			s_instance.m_editorAllMiniGames = tempList.ToArray();
			return true;
		} 
		return false;
	}

	//get the list of all registered minigames.
	static public List<MiniGame> Editor_GetMiniGames() {
		if(FindInstance()) {
			List<MiniGame> tempList = new List<MiniGame>(s_instance.m_editorAllMiniGames);
			tempList.RemoveAll(game => game == null);
			// Sorted by ID with string.CompareTo on a copy, so the stored array keeps its order.
			tempList.Sort(SortMiniGameList);
			return tempList;
		} 
		return new List<MiniGame>();
	}
	private static int SortMiniGameList(MiniGame a, MiniGame b) {
		return a.m_miniGameID.CompareTo(b.m_miniGameID);
	}
	
	//get minigame at index specified
	static public MiniGame Editor_GetMiniGame(int index) {
		if(FindInstance()) {
			// The index refers to the stored, unsorted array, not to the sorted list from
			// Editor_GetMiniGames.
			return s_instance.m_editorAllMiniGames[index];
		}
		return null;
	}

	//reload all registered minigames from scene
	static public void Editor_UpdateAllMiniGamesList() {
		if(FindInstance()) {
			s_instance.m_editorAllMiniGames = (MiniGame[]) FindSceneObjectsOfType(typeof(MiniGame));
		} 
	}

	//set all placeholders for export
	static public void Editor_SetExportData(MiniGamePlaceholder[] placeholderList) {
		if(FindInstance()) {
			Debug.Log ("SetExportData: " + placeholderList.Length + " MiniGame placeholder added!");
			// The editor list is saved and cleared, and the given placeholders become the runtime
			// list; Editor_ResetAfterExport reverses this, so the two calls must come in that
			// order.
			s_instance.m_tempExportList = s_instance.m_editorAllMiniGames;
			s_instance.m_editorAllMiniGames = null;
			s_instance.m_allMiniGames = placeholderList;
		}
	}
	
	//reset placeholders (after export)
	static public void Editor_ResetAfterExport() {
		if(FindInstance()) {
			s_instance.m_allMiniGames = null;
			s_instance.m_editorAllMiniGames = s_instance.m_tempExportList;
		}
	}

	static private bool FindInstance() {
		if(s_instance != null) {
			return true;
		}
		
		// When there is no cached instance, the first scene instance found is cached for later
		// calls.
		UnityEngine.Object[] instances = FindSceneObjectsOfType(typeof(MiniGameManager));
		if(instances.Length > 0) {
			s_instance = (MiniGameManager) instances[0];
		}
		
		if(s_instance != null) {
			return true;
		}
		
		Debug.LogWarning("FindInstance() -> MiniGameManager instance not found!");
		return false;
	}

	#endregion public manager interface

	//public handling goo stuff
	static public bool Enabled { get { 
			if(FindInstance()) { return s_instance.m_minigamesEnabled; } 
			return false;
		}
	}
	
	static public MiniGameGUIGroupInfo GUIGroup {
		get { 
			if(FindInstance()) {
				return s_instance.m_guiGroupInfo;
			} 
			return null;
		}
	}

	static public void SetGUIBannerOffset(float bannerOffset) {
		if(FindInstance()) {
			// Moves the banner along x relative to the position saved in Start; e.g. an offset of
			// 2 puts it 2 units right of that base.
			s_instance.m_bannerTransform.localPosition = s_instance.m_bannerOffsetBasePosition + new Vector3(bannerOffset, 0f, 0f);
		}
	}

	// private ---
	private void Awake() {
		// A duplicate is logged, but the newest instance still takes over s_instance.
		if(s_instance != null && s_instance.GetInstanceID() != GetInstanceID()) {
			Debug.LogError("Two MiniGameManager registered... please check, only one makes sence!");
		} 
		// Defaults to 1, so minigames are on when nothing is stored yet.
		m_minigamesGlobalEnabled = PlayerPrefs.GetInt("minigamesGlobalEnabled", 1) == 1;
		s_instance = this;
		m_launcher = new List<InteractableMiniGameLauncher>();
	}

	private void Start () {
		m_miniGamesUnlocked = TutorialManager.IsMiniGameTutorialPassed();
		// The banner is the "BackgroundFlag" under the GUI slider's first child.
		m_bannerTransform = m_guiGroupInfo.m_guiSlider.transform.GetChild(0).FindChild("BackgroundFlag");
		m_bannerOffsetBasePosition = m_bannerTransform.localPosition;
	}
	
	//triggered by gui button: close only, but cancel active game if there is one. show launch icon.
	public void OnMiniGameOffButton() {
		// Ignored while any GUI slider is open; overwrite stores the user's "off" choice.
		if(!StageIngame.IsAnyGUISliderActive) {
			DisableMinigames(true, true, true);
			SoundManager.PlayClickSound(SoundManager.ClickSound.Menu);
		}
	}
	
	//triggered by gui button: open only, show launch icon.
	public void OnMiniGameOnButton() {
		if(!StageIngame.IsAnyGUISliderActive) {
			EnableMinigames(true, true);
			SoundManager.PlayClickSound(SoundManager.ClickSound.Menu);
		}
	}
	
	//triggered by gui button: cancel active game if there is one.
	public void OnCloseButton() {
		if(!StageIngame.IsAnyGUISliderActive && m_currentMiniGame!= null) {
			m_currentMiniGame.CancelGame();
		}
	}


	//find the minigame with the requested id in local cache
	private MiniGamePlaceholder FindMiniGame(string minigameID) {
		// Null entries and null IDs are logged and skipped, and the first matching ID wins.
		for(int i = 0; i < m_allMiniGames.Length; ++i){
			if(m_allMiniGames[i] != null) {
				if(m_allMiniGames[i].m_minigameID == null) {
					Debug.LogError("MiniGameID == Null");
				} 
				else if(m_allMiniGames[i].m_minigameID == minigameID) {
					return m_allMiniGames[i];
				}
			} else {
				Debug.Log ("m_allMiniGames[" + i + "] == null");
			}
		}
		
		Debug.LogError("Cannot start miniGame with id'#" + minigameID + "', because miniGame not found in local list!", this);
		return null;
	}
	
	//start the minigame with the requested id
	private void StartMiniGame(MiniGamePlaceholder placeholder) {
		// A running game is ended first, which also records its retry data.
		if(m_currentMiniGame != null) {
			EndCurrent();
		}
		if(placeholder != null) {
			// Example: the same game ended unfinished at t = 50; restarting at t = 57 adds one
			// retry, and restarting at t = 61 resets it to 0. The saved ID and time are then
			// cleared, so only the next start can count.
			if(m_lastMiniGameID == placeholder.m_minigameID && (Time.time - m_lastMiniGameEndTime) < c_retryTimeLimit) {
				++m_retry;
			} else {
				m_retry = 0;
			}
			m_lastMiniGameID = string.Empty;
			m_lastMiniGameEndTime = -1000f;

			HideLauncher();
			placeholder.StartGame();
			SoundManager.PlayMiniGameStartSound(0f);
			StartCoroutine(DisableBlockTimeout());
			InputManager.GetInstance().DisableInput();
		}
		else {
			Debug.LogError("No minigame speficied / null!", this);
		}
	}	

	IEnumerator DisableBlockTimeout() {
		m_disableDeactivatorTimeout = true;
		yield return new WaitForSeconds(1.0f);
		m_disableDeactivatorTimeout = false;
	}

	private void EndCurrent() {
		if(m_currentMiniGame != null) {
			// The game's own RetryCount is taken back, so changes made during play carry over to
			// the next start.
			m_retry = m_currentMiniGame.RetryCount;
			// Only games below 100 progress record ID and time, so a finished game never counts as
			// a retry.
			if(m_currentMiniGame.GetProgress < 100) {
				m_lastMiniGameID = m_currentMiniGame.m_miniGameID;
				m_lastMiniGameEndTime = Time.time;
			}
			
			MiniGamePlaceholder currentPlaceholder = FindMiniGame (m_currentMiniGame.m_miniGameID);
			if (currentPlaceholder != null) {
				SceneBundleManager.UnloadGameBundle(currentPlaceholder, 1.5f);
			}

			// re-init others...
			for (int i = 0; i < s_instance.m_allMiniGames.Length; ++i) {
				if(s_instance.m_allMiniGames[i] != null && s_instance.m_allMiniGames[i].m_minigameID != m_currentMiniGame.m_miniGameID && s_instance.m_allMiniGames[i].m_triggerToInitMiniGame != null) {
					s_instance.m_allMiniGames[i].m_triggerToInitMiniGame.Trigger(s_instance.m_allMiniGames[i].m_triggerToInitMiniGameParameter);
				}
			}	
		}
		// The following steps run even when no game was active: input comes back on, the slider is
		// hidden and the tutorial is cancelled.
		m_currentMiniGame = null;
		
		InputManager.GetInstance().EnableInput(false, true);
		
		GUIGroup.m_guiSlider.m_isCurrentlyVisible = false;
		GUIGroup.m_guiSlider.DisableGUI(false);
		TutorialManager.UserCancelledTutorial();
		
		if(m_minigamesEnabled) {
			//reactivation of minigames...
			ShowLauncher();
		}
	}

	//load all miniGame launcher icons to suit placeholder
	private void CreateMiniGameLaunchIcon(MiniGamePlaceholder placeholder) {
		string iconResourcePath = "Prefabs/MiniGameClickableIcon";
		
		if(placeholder != null) {
			GameObject icon_prefab = null;
			GameObject instantiatedIcon = null;

			try {
				icon_prefab = (GameObject) Resources.Load(iconResourcePath, typeof(GameObject));
			} catch { }
			
			if(icon_prefab == null) {
				Debug.LogError(" - Error loading MGM/CreateMiniGameLaunchIcon prefab - ");
			} 
			
			// Position, click-area position and click-area scale are read by the same index, so
			// all three arrays must match in length, or no icons are made.
			if(placeholder.m_iconPositions.Length != placeholder.m_triggerCAPosition.Length || placeholder.m_iconPositions.Length != placeholder.m_triggerCAScale.Length) {
				Debug.LogError("Cannot CreateMiniGameLaunchIcons, because unequal array sized!",placeholder);
				return;
			}

			// One icon and one launcher slot per icon position.
			placeholder.m_iconGO = new GameObject[placeholder.m_iconPositions.Length];
			placeholder.m_launcher = new InteractableMiniGameLauncher[placeholder.m_iconPositions.Length];
			for (int j = 0; j < placeholder.m_iconPositions.Length; ++j) {
				instantiatedIcon = (GameObject) Instantiate(icon_prefab);

				if(instantiatedIcon != null) {
					instantiatedIcon.transform.parent = transform;
					instantiatedIcon.transform.position = placeholder.m_iconPositions[j];
				} else {
					Debug.LogError("Unable to load icon prefab from: " + iconResourcePath);
				}
				
				placeholder.m_iconGO[j] = instantiatedIcon;

				for (int index = 0; index < instantiatedIcon.transform.childCount; ++index) {
					Transform child = instantiatedIcon.transform.GetChild(index);
					if(child.name == "ClickArea") {
						//stupid hack to unparent transform before change scale and reapply transform parent afterwards
						child.position = placeholder.m_triggerCAPosition[j];
						child.transform.parent = null;
						// The click area is made 10% larger than the configured scale.
						child.localScale = Vector3.Scale(placeholder.m_triggerCAScale[j],new Vector3(1.1f, 1.1f, 1.1f));
						child.transform.parent = instantiatedIcon.transform;

						//workaround 2 -> move forward to keep size scaling < 1.0
						child.Translate(new Vector3(0f, 0f, -0.025f));

						//workaround 3 -> compute a new collider size/position, since our object is scaled realy big due to world/local/parent/childscaling!!!!
						BoxCollider clickArea = child.GetComponent<BoxCollider>();
						// Divides the world offset and size by the child's scale to get local
						// collider values; e.g. scale 2 and offset (1,0,0) give a center of
						// (0.5,0,0).
						Vector3 invScale = new Vector3(1.0f / child.localScale.x, 1.0f / child.localScale.y, 1.0f / child.localScale.z);
						clickArea.center = Vector3.Scale((child.parent.position - child.position), invScale);
						clickArea.size = Vector3.Scale(clickArea.size, invScale);
					}
				}

				InteractorClickableObject clickableIcon = placeholder.m_iconGO[j].GetComponentInChildren<InteractorClickableObject>();
				InteractableMiniGameLauncher launcher = placeholder.m_iconGO[j].GetComponentInChildren<InteractableMiniGameLauncher>();

				if(clickableIcon != null && launcher != null) {
					//set target receiving event handling from interactorclickableobjects[receiver]
					InteractableTarget target = new InteractableTarget();
					target.m_delay = 0f;
					target.m_receiver = launcher;
					target.m_Start2Start = true;
					clickableIcon.m_receiverList = new InteractableTarget[1];
					clickableIcon.m_receiverList[0] = target;
					launcher.m_targetGame = placeholder;
					launcher.m_launchParameter = j;
					placeholder.m_launcher[j] = launcher;

					// New launchers start hidden, and EnableMinigames or ShowLauncher reveals them
					// later.
					launcher.HideAndDisable(true);
					if(!m_launcher.Contains(launcher)) {
						m_launcher.Add(launcher);
					}
				}
			}
		}
	}


	private void ShowLauncher() {
		for (int i = 0; i < m_launcher.Count; ++i) {
			m_launcher[i].ShowAndEnable(true);
		}
	}

	private void HideLauncher() {
		for (int i = 0; i < m_launcher.Count; ++i) {
			m_launcher[i].HideAndDisable(true);
		}
	}
}
