/*
 * Runs the app's top-level flow as one persistent singleton: it loads the menu at start-up, then
 * moves between menu, stage and overview through coroutines. Each coroutine chains camera path
 * moves, sound fades, GUI hiding, input blocking, asset enabling and stage loading. m_gameState is
 * the shared state that decides which public calls take effect. m_currentStage is set through
 * RegisterStage and supplies the animation durations and GUI calls for every sequence. The
 * expected order is Awake, then Start (menu load), then LoadingFinishedFeedback and
 * IntroFinishedFeedback (state becomes Menu), then GotoStage, which later allows ReturnToMenu or
 * GotoOverview.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// this class tells what has to be done when the program starts,
/// how to return to menu and what to do when loading feedback is received.
/// </summary>
/// <summary>
/// GameManager gives access to all important main functions trough inspector connections.
/// It also needs to get the right scene to start with.
/// </summary>
[RequireComponent (typeof(InputManager))]
[RequireComponent (typeof(BlendCameraAnimation))]
[RequireComponent (typeof(StageLoader))]
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// GameManager is a singleton and can be accessed anywhere by:
    /// GameManager.GetInstance
    /// </summary>

    private const string c_menuName = "Menu";    
   	/// <summary>
   	/// Holds the first GameManager that ran Awake; later instances only log an error and never
   	/// replace it. The static accessors below read it and fall back to defaults when it is null.
   	/// </summary>
   	private static GameManager s_instance;
    
    public bool m_globalUnloadAssetsWhenDisabled;
    /// <summary>
    /// When true, Start skips the menu load and treats the open scene as a running stage, and
    /// LoadingFinishedFeedback leaves the state untouched.
    /// </summary>
    public bool m_DebugSkipMenuLoading = false;
   	public bool m_debugEnabled = false;
    /// <summary>
    /// Read by AssetBundleQualityLevel; any value other than AutoSelect forces a fixed quality
    /// level and logs a warning on every read.
    /// </summary>
    public bundleVersion m_BundleSelection = bundleVersion.AutoSelect;
	#region Private References
    private StageLoader m_stageLoader;
    private InputManager m_inputManager;
    private Stage m_currentStage;
    /// <summary>
    /// The sequences switch this between path and dynamic modes and disable it during a stage load
    /// and switch.
    /// </summary>
    private BlendCameraAnimation m_cameraBlender = null;
    #endregion
	
    private bool m_lastPathComplete;
	/// <summary>
	/// Starts as Intro; StartGameWhenReady waits while the state is Intro or Transition.
	/// </summary>
	private GameStates m_gameState = GameStates.Intro;
	/// <summary>
	/// Set only in StartGameWhenReady, but both stage and menu transition sequences use it, so a
	/// GotoStage must have run before ReturnToMenu.
	/// </summary>
	private Transition m_currentTransition;
	/// <summary>
	/// Becomes true after the menu has loaded and asset preloading is done, or at once when menu
	/// loading is skipped.
	/// </summary>
	private bool m_loadedInitialStage = false;
    /// <summary>
    /// Feedback of the latest LoadStage call in the transition sequences; it is polled each frame
    /// while its status is loading.
    /// </summary>
    private LoadFeedback m_loadFeedback = null;
    /// <summary>
    /// Set when a start request is queued and cleared once the camera has left the menu, so
    /// GotoStage returns false in between.
    /// </summary>
    private bool m_blockStartButton = false;
    /// <summary>
    /// Records whether minigames were enabled before entering the overview, so leaving it
    /// re-enables them only in that case.
    /// </summary>
    private bool m_preOverviewMiniGameState = false;
	
    void Awake()
	{
		// Keeps the manager alive across the scene switches done by StageLoader.
		DontDestroyOnLoad(this.gameObject);
        // only one instance of GameManager can exist,
        // because some public values only make sense once
        if (s_instance == null || s_instance == this)
            s_instance = this;
        else
            Debug.LogError("More than one GameManager found");
        // Fetching components here lets Start and the coroutines use them without checks. If any
        // is missing, this component is disabled.
        GetRequiredComponents();
	}
	
    void Start()
    {
        // Sound is initialized before InitialMenuLoading starts its music fade.
        SoundManager.Initialize();
        // the returned feedback needs to be checked for valid data
        if (!m_DebugSkipMenuLoading)
            StartCoroutine(InitialMenuLoading());
        else
        {
            // In skip mode m_currentStage is used directly, so a stage must already have been
            // registered through RegisterStage.
            m_gameState = GameStates.Stage;
            m_loadedInitialStage = true;
            m_currentStage.SetGUI(true);
        }

        TestFlightSDK.PassCheckpoint("Start");
        // Reading AssetBundleQualityLevel here also logs the override warning when a forced level
        // is set.
        Debug.Log("Loading " + AssetBundleQualityLevel.ToString() + " bundles...");
    }
	
	#region accessors
	/// <summary>
	/// Null until a GameManager has run Awake.
	/// </summary>
	public static GameManager GetInstance
	{
		get {
	 	         return s_instance;
			}
	}
    /// <summary>
    /// Reports false when no instance exists.
    /// </summary>
    public static bool DebugEnabled
    {
        get
        {
            if (s_instance != null)
                return s_instance.m_debugEnabled;
            else
                return false;
        }
    }

    /// <summary>
    /// Resolves the bundle quality: AutoSelect uses DeviceSelector.s_qualityLevel, and each Force
    /// value returns its fixed level, e.g. ForceSD gives SD whatever the device. With no instance
    /// it warns and uses the device level.
    /// </summary>
    public static DeviceSelector.QualityLevel AssetBundleQualityLevel
    {
        get
        {
            if (s_instance != null)
            {
                DeviceSelector.QualityLevel level;

                if(s_instance.m_BundleSelection != bundleVersion.AutoSelect)
                    Debug.LogWarning("WARNING: Bundle Selection Override: " + s_instance.m_BundleSelection.ToString());

                switch (s_instance.m_BundleSelection)
                {
                    case bundleVersion.AutoSelect:
                        level = DeviceSelector.s_qualityLevel;
                        break;
                    case bundleVersion.ForceHD:
                        level = DeviceSelector.QualityLevel.HD;
                        break;
                    case bundleVersion.ForceSD:
                        level = DeviceSelector.QualityLevel.SD;
                        break;
                    case bundleVersion.ForceLD:
                        level = DeviceSelector.QualityLevel.LD;
                        break;
                    // Covers enum values outside the four named ones, which fall back to automatic
                    // selection.
                    default:
                        Debug.LogWarning("Unable to check override bundle version: Will use auto selection!");
                        level = DeviceSelector.s_qualityLevel;
                        break;
                }
                return level;
            }
            Debug.LogWarning("Unable to check override bundle version: Will use auto selection!");
            return DeviceSelector.s_qualityLevel;
        }
    }

    /// <summary>
    /// State of GameManager gives info about current mode (Intro, Transition, Stage or Menu)
    /// </summary>
	public GameStates GameState
	{
		get { return m_gameState; }
	}
    public Stage GetCurrentStage
    {
        get { return m_currentStage; }
    }
    public bool FinishedLoadingInitialStage
    {
        get { return m_loadedInitialStage; }
    }

    #endregion

    #region public callable functions

    /// <summary>
    /// Has to be called from start button
    /// </summary>
    public bool GotoStage(string targetStageName, Transition transition)
    {
        if (!m_blockStartButton)
        {
            StartCoroutine(StartGameWhenReady(transition, targetStageName));
            return true;
        }
        return false;
    }

    /// <summary>
    /// called from back button of every stage.
    /// Camera path forward will be started instead.
    /// </summary>
    /// <param name="currentStageName">The name of the current /to be left stage</param>
    public void ReturnToMenu(string currentStageName, bool onShortestPath)
    {
        if (m_gameState == GameStates.Stage || m_gameState == GameStates.Overview)
            StartCoroutine(TransitionSequenceToMenu(currentStageName, onShortestPath));
    }

    /// <summary>
    /// called from the Overview Button of the GUI manager of a stage.
    /// State needs to be: GameStates.Stage
    /// </summary>
    public void GotoOverview()
    {
        // The current camera x/y are passed as the overview target point, and the overview area is
        // enabled right away while the move runs.
        if (m_gameState == GameStates.Stage)
        {
            StartCoroutine(OverviewTransitionSequence(false, Camera.main.transform.position.x,
                                                             Camera.main.transform.position.y));
            InteractorOverviewArea.EnableArea();
        }
    }
    
    /// <summary>
    /// called from interactor while in Overview state.
    /// </summary>
    public void ReturnFromOverview(float pX, float pY)
    {
        if (m_gameState == GameStates.Overview)
        {
            InteractorOverviewArea.DisableArea();
            StartCoroutine(OverviewTransitionSequence(true, pX, pY));
        }
    }
    public void ReturnFromOverview()
    {
        // Returns to the point (0, 0).
        ReturnFromOverview(0.0f, 0.0f);
    }

    /// <summary>
    /// Has to be called when current stage script Start() function is called
    /// </summary>
    public void RegisterStage(Stage newStage)
    {
        if (newStage != null)
            m_currentStage = newStage;
        else
            Debug.Log("Registered stage is null");
    }

    public void LoadingFinishedFeedback()
    {
        // Undoes the 0.001 time scale set by InitialMenuLoading.
        Time.timeScale = 1.0f; // normalize Time
        if (m_currentStage)
            m_currentStage.SendMessage("StartIntroAnimation", SendMessageOptions.DontRequireReceiver);  // send start animation signal to Menu
        if(!m_DebugSkipMenuLoading)
            m_gameState = GameStates.Intro;  // state might be changed later on, such as Menu mode etc.
    }
    /// <summary>
    /// Switching to Menu here is what releases a waiting StartGameWhenReady. Input and GUI are
    /// enabled first, and the camera is placed at the start of the "Burghof" path.
    /// </summary>
    public void IntroFinishedFeedback()
    {
        m_inputManager.EnableInput( true, true );
        if(m_currentStage)
            m_currentStage.SetGUI( true );
        m_gameState = GameStates.Menu;  // state might be changed later on, such as Menu mode etc.

        m_cameraBlender.SetPath();
        iTweenCameraAnimator.GetInstance.SetToPathStart("Burghof", "BurghofLookAt", gameObject);
    }
    #endregion

    #region component methods
    /// <summary>
    /// Has to be done before others start functions and to ensure key components.
    /// </summary>
    void GetRequiredComponents()
    {
        m_stageLoader  = gameObject.GetComponent(typeof(StageLoader))      as StageLoader;
        m_inputManager = gameObject.GetComponent(typeof(InputManager))     as InputManager;
        m_cameraBlender = gameObject.GetComponent(typeof(BlendCameraAnimation)) as BlendCameraAnimation;

        if (m_inputManager == null || m_stageLoader == null || m_cameraBlender == null)
        {
            Debug.LogError("Missing components...", this);
            enabled = false;
        }
    }
    #endregion

    /*** Coroutines for Game Functions ***/
    #region Coroutines

    IEnumerator StartGameWhenReady(Transition transition, string targetStageName)
    {
        // blocking button to ensure no menu transitions are interrupted
        m_blockStartButton = true;
        // initial stage must be ready
        while (m_gameState == GameStates.Intro || m_gameState == GameStates.Transition)
            yield return null;
        // proceed to stage
        if (m_gameState == GameStates.Menu)
        {
            m_currentTransition = transition;
            StartCoroutine(TransitionSequenceToStage(targetStageName));
        }
        yield break;
    }

    /// <summary>
    /// Slows scaled time to 0.001 while the menu loads, waits one frame after preparing the load
    /// icon, then polls the load until it succeeds or errors. On error it only logs and still goes
    /// on to the camera and preload steps.
    /// </summary>
    IEnumerator InitialMenuLoading()
    {
        SoundManager.MusicFadeIn(0.02f, true);
        Time.timeScale = 0.001f;
        m_stageLoader.PrepareLoadIcon(true);
        yield return 0;
        LoadFeedback loadFeedback = m_stageLoader.LoadStage(c_menuName);
        while (loadFeedback.m_Status != LoadFeedback.status.success &&
               loadFeedback.m_Status != LoadFeedback.status.error)
            yield return 0;
        m_stageLoader.DisableLoadIcon();
        if (loadFeedback.m_Status == LoadFeedback.status.success)
            m_stageLoader.SwitchStage(c_menuName);
        else
            Debug.LogError("Could not load initial menu");
        m_cameraBlender.SetDynamic();

        yield return null;
        // The initial-stage flag is set only after preloading finishes, so
        // FinishedLoadingInitialStage stays false during the preload.
        SceneBundleManager.PreloadAssets();
        while (!SceneBundleManager.PreloadingDone)
            yield return null;
        m_loadedInitialStage = true;
        
    }

    /// <summary>
    /// returnToStage false means entering the overview, true means leaving it. m_currentStage is
    /// cast to StageIngame, so it must be one, or the cast throws.
    /// </summary>
    IEnumerator OverviewTransitionSequence(bool returnToStage, float targetX, float targetY)
    {
        if (!returnToStage)
        {
            m_preOverviewMiniGameState = MiniGameManager.Enabled;
            MiniGameManager.DisableMinigames(false, false, false);
        }
        m_inputManager.DisableInput();
        if (!returnToStage)
            ((StageIngame)m_currentStage).EnableOverview();

        float waitTime = m_currentStage.SetGUI(false);
        // Entering takes 66% of the leave duration and returning takes 100%; e.g. a 3 s leave
        // duration gives 1.98 s in and 3 s back.
        float transitionTime = m_currentStage.m_cameraLeaveAnimDuration * (returnToStage ? 1.0f : 0.66f);
        float pinchOffset = 0.0f;
        CameraScrolling cs = Camera.main.GetComponent(typeof(CameraScrolling)) as CameraScrolling;
        if (cs != null)
            pinchOffset = cs.GetPinchOffset();

        if (returnToStage)
        {
            m_cameraBlender.SetPath();
            SoundManager.VolumeGlobalFadeIn(transitionTime * 0.5f, transitionTime * 0.5f);
            // Assets come back 2.6 s before the move ends, never earlier than now; e.g. 3 s gives
            // a 0.4 s delay and 2 s gives 0.
            SceneBundleManager.EnableAssets(Mathf.Max(0.0f, transitionTime - 2.6f), true);
        }
        else
        {
            SoundManager.VolumeGlobalFadeOut(transitionTime * 0.5f);
            m_cameraBlender.BlendPath();
            SceneBundleManager.DisableAssets(1.0f);
        }


        // The pinch offset and the overview point (targetX, targetY) swap argument slots between
        // the two directions, so each sits at one end of the move in and the opposite end of the
        // move back.
        iTweenCameraAnimator.GetInstance.MoveOnPath(c_menuName,
                                                    "MenuLookAt",
                                                    !returnToStage,
                                                    transitionTime,
                                                    gameObject,
                                                    !returnToStage ? pinchOffset : 0.0f,
                                                    !returnToStage ? 0.0f : pinchOffset,
                                                    null,
                                                    returnToStage ? 0.05f : 0.0f,
                                                    returnToStage ? 1.0f : 0.95f,
                                                    returnToStage ? Vector3.zero : new Vector3(targetX, targetY, 0.0f),
                                                    returnToStage ? new Vector3(targetX, targetY, 0.0f) : Vector3.zero);
        SoundManager.PlayCameraSound(returnToStage ? 0.4f : 0.1f);

        // Waits for whichever is longer, hiding the GUI or moving the camera.
        if (waitTime < transitionTime)
            waitTime = transitionTime;
        yield return new WaitForSeconds(waitTime);

        // The state is switched only after the camera move has finished.
        if (returnToStage)
            m_gameState = GameStates.Stage;
        else
            m_gameState = GameStates.Overview;
        if (returnToStage)
        {
            ((StageIngame)m_currentStage).DisableOverview();
            m_cameraBlender.SetDynamic();
            // Minigames come back only if they were enabled before the overview was entered.
            if (m_preOverviewMiniGameState)
                MiniGameManager.EnableMinigames(false, false);
        }
        m_inputManager.EnableInput(true, returnToStage);
        // The GUI is shown after input is enabled, and the coroutine waits for its show time
        // before ending.
        waitTime = m_currentStage.SetGUI(true);
        yield return new WaitForSeconds(waitTime);
        yield return true;
    }

    /// <summary>
    /// Leaves the menu along the target stage's path, loads and switches to the stage, preloads its
    /// assets while the transition shows progress, then plays the enter move along the path named
    /// after the menu. If the load fails, the camera reverses and the menu takes over again.
    /// </summary>
    IEnumerator TransitionSequenceToStage(string firstStageName)
    {
        // The menu name is used here as the name of the camera path that plays once the new stage
        // is active.
        string secondStageName = c_menuName;

        m_currentTransition.PrepareEnterAnimation();
        m_currentTransition.Unhide(2.0f);

        // Setting Transition makes any later StartGameWhenReady wait until this sequence ends.
        m_gameState = GameStates.Transition;
        m_inputManager.DisableInput();
        float waitTime = m_currentStage.SetGUI( false );
        
        float pinchOffset = 0.0f;
        CameraScrolling cs = Camera.main.GetComponent(typeof(CameraScrolling)) as CameraScrolling;
        if (cs != null)
            pinchOffset = cs.GetPinchOffset();

        iTweenCameraAnimator.GetInstance.MoveOnPath(  firstStageName, 
                                                      firstStageName + "LookAt", 
                                                      false, 
                                                      m_currentStage.m_cameraLeaveAnimDuration, 
                                                      gameObject, 
                                                      0.0f, 
                                                      0.0f);
        SoundManager.PlayCameraSound(1.0f);
        ProceduralIdleAnimation pia = m_currentStage.GetComponentInChildren(typeof(ProceduralIdleAnimation)) as ProceduralIdleAnimation;
        if (pia != null)
            pia.FadeOutAnimation(m_currentStage.m_cameraLeaveAnimDuration * 0.8f);

        SoundManager.VolumeGlobalFadeOut(m_currentStage.m_cameraLeaveAnimDuration);

        // Waits for the longer of hiding the GUI and the camera leave move.
        if (waitTime < m_currentStage.m_cameraLeaveAnimDuration)
            waitTime = m_currentStage.m_cameraLeaveAnimDuration;
        yield return new WaitForSeconds(waitTime);
        // The start button is unblocked before loading begins, while the state is still
        // Transition.
        m_blockStartButton = false;

        // The blender stays off through the load and switch and is re-enabled just before the
        // enter move.
        m_cameraBlender.enabled = false;

        m_stageLoader.PrepareLoadIcon( true );
        m_loadFeedback = m_stageLoader.LoadStage( firstStageName );

        yield return true;
        // Loops only while the status is loading; any other status ends the loop, and only success
        // counts below.
        while (m_loadFeedback.m_Status == LoadFeedback.status.loading)
            yield return false;

        m_currentTransition.PreventRemoval();

        if (m_loadFeedback.m_Status == LoadFeedback.status.success)
        {
            // The menu camera position is stored for CameraMenuPosition.RestoreLastPosition on the
            // way back. The transition's world transform is stored and restored around SwitchStage
            // so it keeps its place across the switch.
            CameraMenuPosition.StorePosition();
            m_currentTransition.StoreTransform();
            m_stageLoader.SwitchStage(firstStageName);
            m_currentTransition.RestoreTransform();
            m_currentTransition.PrepareEnterAnimation();
            yield return true;
            m_stageLoader.PrepareLoadIcon(true);

            SceneBundleManager.PreloadAssets();
            while (!SceneBundleManager.PreloadingDone)
            {
                // Forwards the preload progress to the transition each frame until preloading is
                // done.
                m_currentTransition.SetProgress(SceneBundleManager.PreloadProgress, true);
                yield return null;
            }
            m_stageLoader.DisableLoadIcon();
            SoundManager.MusicFadeOut(m_currentStage.m_cameraEnterAnimDuration*0.5f);
            SoundManager.VolumeGlobalFadeIn(m_currentStage.m_cameraEnterAnimDuration*0.5f,
                                            m_currentStage.m_cameraEnterAnimDuration*0.5f);
            yield return true;

            iTweenCameraAnimator.GetInstance.SetTargetCameraPosAtEndOfPath(secondStageName);
            // Assets are enabled 1.5 s before the transition's enter animation ends; e.g. a 4 s
            // animation gives a 2.5 s delay.
            SceneBundleManager.EnableAssets(m_currentTransition.GetEnterAnimLength - 1.5f, true);
            m_cameraBlender.enabled = true;

            pinchOffset = 0.0f;
            cs = Camera.main.GetComponent(typeof(CameraScrolling)) as CameraScrolling;
            if (cs != null)
                pinchOffset = cs.GetPinchOffset();
            iTweenCameraAnimator.GetInstance.MoveOnPath(  secondStageName, 
                                                                  secondStageName + "LookAt", 
                                                                  false, 
                                                                  m_currentStage.m_cameraEnterAnimDuration,
                                                                  gameObject, 
                                                                  0.0f, 
                                                                  pinchOffset,
                                                                  m_currentStage.GetCameraSpeedCurve,
                                                                  0.0f,
                                                                  1.0f );
            SoundManager.PlayCameraSound(0.8f);

            // Waits for the full enter move before hiding the transition and handing control to
            // the stage.
            yield return new WaitForSeconds(m_currentStage.m_cameraEnterAnimDuration);
            
            m_currentTransition.Hide(0.0f);
            m_cameraBlender.SetDynamic();
            m_gameState = GameStates.Stage;
            m_inputManager.UpdateMainCamera();
            m_inputManager.EnableInput( true, true );
			MiniGameManager.EnableMinigames(false, false);
            TutorialManager.ShowStageTutorial();
            PlayerManager.GetInstance.SetStageVisited(firstStageName);

            TestFlightSDK.PassCheckpoint("Buehne besucht: " + firstStageName);
        }
        else
        {
            // Failure path: the camera reverses along the stage path, the idle animation and
            // volume fade back in, and after the leave duration the state returns to Menu with
            // input enabled.
            Debug.LogError( "Stage load failed: " + m_loadFeedback.m_Status.ToString() );
            // Back to the menu as it was left: the camera returns along the path, then the menu
            // takes input again.
            m_stageLoader.DisableLoadIcon();
            m_currentTransition.ParentToMenuGroup();
            m_cameraBlender.enabled = true;
            iTweenCameraAnimator.GetInstance.MoveOnPath(firstStageName, firstStageName + "LookAt", true,
                                                        m_currentStage.m_cameraLeaveAnimDuration, gameObject, 0.0f, 0.0f);
            SoundManager.VolumeGlobalFadeIn(m_currentStage.m_cameraLeaveAnimDuration);
            if (pia != null)
                pia.FadeInAnimation(m_currentStage.m_cameraLeaveAnimDuration);
            yield return new WaitForSeconds(m_currentStage.m_cameraLeaveAnimDuration);
            m_currentTransition.Remove();
            m_gameState = GameStates.Menu;
            m_inputManager.EnableInput(true, true);
        }

        // Runs after either branch.
        AppStatistics.PrintStats();
    }

    /// <summary>
    /// Here firstStageName is the menu and secondStageName is the stage being left, the reverse of
    /// TransitionSequenceToStage. The camera leaves along the menu path, the menu is loaded and
    /// switched in, and the camera comes in reversed along the stage's path.
    /// </summary>
    IEnumerator TransitionSequenceToMenu(string secondStageName, bool onShortestPath)
    {
        string firstStageName = c_menuName;
        float shortFactor = 1.0f;

        // Shortens the leave move; e.g. a 4 s leave duration becomes 3 s.
        if (onShortestPath)
            shortFactor = 0.75f;

        m_currentTransition.PrepareLeaveAnimation();
        m_currentTransition.Unhide(0.0f);

		MiniGameManager.DisableMinigames(true, false, false);
		
        m_inputManager.DisableInput();
        float waitTime = m_currentStage.SetGUI( false );
        
        float pinchOffset = 0.0f;
        CameraScrolling cs = Camera.main.GetComponent(typeof(CameraScrolling)) as CameraScrolling;
        if (cs != null)
            pinchOffset = cs.GetPinchOffset();

        m_cameraBlender.BlendPath();

        iTweenCameraAnimator.GetInstance.MoveOnPath(firstStageName,
                                          firstStageName + "LookAt",
                                          true,
                                          m_currentStage.m_cameraLeaveAnimDuration * shortFactor,
                                          gameObject,
                                          onShortestPath ? 0.0f : pinchOffset,
                                          0.0f, null, 0.0f, 1.0f,
                                          Camera.main.transform.position,
                                          Vector3.zero,
                                          onShortestPath);
        SoundManager.PlayCameraSound(0.1f);
        SoundManager.MusicFadeIn(m_currentStage.m_cameraLeaveAnimDuration * shortFactor, true);
        SoundManager.VolumeGlobalFadeOut(m_currentStage.m_cameraLeaveAnimDuration * shortFactor * 0.5f);

        // waitTime becomes the longer of GUI hide time and the shortened move, and the wait below
        // ends 0.5 s early so the leave animation overlaps the move's end; e.g. 3 s move and 1 s
        // GUI gives 2.5 s.
        if (waitTime < m_currentStage.m_cameraLeaveAnimDuration * shortFactor)
            waitTime = m_currentStage.m_cameraLeaveAnimDuration * shortFactor;
        SceneBundleManager.DisableAssets(1.5f);
        yield return new WaitForSeconds(waitTime - 0.5f);

        // The state stays Stage during the camera move and flips to Transition only here.
        m_gameState = GameStates.Transition;  // will be changed back to Menu at the end of this function
        m_currentTransition.PlayLeaveAnimation();
        yield return new WaitForSeconds(m_currentTransition.GetLeaveAnimLength);
        // Auxiliary bundles are unloaded after the leave animation, before the menu load starts.
        SceneBundleManager.UnloadAllAuxBundles();
        
        m_loadFeedback = m_stageLoader.LoadStage( firstStageName ); // Menu will not be destroyed, but inactive instead
        m_stageLoader.PrepareLoadIcon(true);
        yield return true;
        while (m_loadFeedback.m_Status == LoadFeedback.status.loading)
            yield return false;

        if (m_loadFeedback.m_Status == LoadFeedback.status.success)
        {
            m_cameraBlender.SetDynamic();
            // The transition's world transform is stored before the switch and restored both right
            // after it and one frame later.
            m_currentTransition.StoreTransform(); // Store world transform for restore
            yield return null;
            m_stageLoader.SwitchStage( firstStageName );
            CameraMenuPosition.RestoreLastPosition();
            m_currentTransition.RestoreTransform(); //Restore world transform
            yield return null;
            m_stageLoader.PrepareLoadIcon(true);

            // The idle animation is cut to invisible at once, then faded in 0.5 s after the camera
            // move starts.
            ProceduralIdleAnimation pia = m_currentStage.GetComponentInChildren(typeof(ProceduralIdleAnimation)) as ProceduralIdleAnimation;
            if (pia != null)
                pia.FadeOutAnimation(0.0f);

            SoundManager.VolumeGlobalFadeIn(0.1f);

            yield return true;
            m_currentTransition.RestoreTransform(); //Restore world transform
            m_currentTransition.ParentToMenuGroup();
            m_cameraBlender.SetPath();

            pinchOffset = 0.0f;
            cs = Camera.main.GetComponent(typeof(CameraScrolling)) as CameraScrolling;
            if (cs != null)
                pinchOffset = cs.GetPinchOffset();
            m_stageLoader.DisableLoadIcon();
            iTweenCameraAnimator.GetInstance.MoveOnPath(  secondStageName, 
                                                                  secondStageName + "LookAt", 
                                                                  true, 
                                                                  m_currentStage.m_cameraLeaveAnimDuration,
                                                                  gameObject, 
                                                                  0.0f, 
                                                                  0.0f);
            SoundManager.PlayCameraSound(1.5f);
            SceneBundleManager.PreloadAssets();
            yield return new WaitForSeconds(0.5f);
            if (pia != null)
                pia.FadeInAnimation(m_currentStage.m_cameraLeaveAnimDuration - 0.5f);
            // The three waits add up to the leave duration: 0.5 + 2.0 + (duration - 2.5); e.g. 4 s
            // gives 0.5 + 2 + 1.5 = 4 s.
            m_currentTransition.Hide(2.0f);
            yield return new WaitForSeconds(2.0f);
            yield return new WaitForSeconds(m_currentStage.m_cameraLeaveAnimDuration - 2.5f);
            // The GUI is shown first, and only after its show time are input and Menu state
            // restored.
            waitTime = m_currentStage.SetGUI( true );
            yield return new WaitForSeconds(waitTime);
            m_inputManager.UpdateMainCamera();
            m_inputManager.EnableInput( true, true );
            m_gameState = GameStates.Menu;
            m_currentTransition.Remove();
        }
        else
        {
            // Failure path: the transition is dropped, assets are enabled at once, and the camera
            // moves forward along the menu path over the enter duration, after which the stage
            // regains input, minigames and GUI.
            Debug.LogError( "Stage load failed: " + m_loadFeedback.m_Status.ToString() );
            // The stage stays: the camera comes back in along its path, then the stage takes
            // input again.
            m_stageLoader.DisableLoadIcon();
            m_currentTransition.Remove();
            SceneBundleManager.EnableAssets(0.0f, true);
            SoundManager.MusicFadeOut(0.5f);
            SoundManager.VolumeGlobalFadeIn(m_currentStage.m_cameraEnterAnimDuration);
            iTweenCameraAnimator.GetInstance.MoveOnPath(firstStageName, firstStageName + "LookAt", false,
                                                        m_currentStage.m_cameraEnterAnimDuration, gameObject, 0.0f, 0.0f);
            yield return new WaitForSeconds(m_currentStage.m_cameraEnterAnimDuration);
            m_cameraBlender.SetDynamic();
            m_gameState = GameStates.Stage;
            m_inputManager.EnableInput(true, true);
            MiniGameManager.EnableMinigames(false, false);
            m_currentStage.SetGUI( true );
        }

        AppStatistics.PrintStats();

        TestFlightSDK.PassCheckpoint("Zurueck zum Menu");
    }
    #endregion

    #region internal classes
    /// <summary>
    /// Current mode of the game
    /// </summary>
    public enum GameStates
    {
        Intro,
        Menu,
        Transition,
        Stage,
        Overview
    }

    /// <summary>
    /// Selection of the asset bundle quality, automatic or forced
    /// </summary>
    public enum bundleVersion
    {
        AutoSelect,
        ForceHD,
        ForceSD,
        ForceLD
    }
    #endregion
}
