/*
 * Turns mouse or touch input into per-finger click states, drags, pinches and an optional
 * directional unlock swipe, and routes them to registered GUI colliders, Interactor objects under
 * the pointer and the main camera's CameraScrolling component. While input is enabled, each Update
 * runs GetClickChanges, then GetDrag, then GetPinch. Every finger passes through
 * ProcessClickEvents, CheckForDrag and StoreClickPosition in that order, so a press is recorded at
 * its start point and becomes a drag only after it has stayed pressed for a frame and moved far
 * enough. Awake sets a static singleton, and static fields expose the last raycast hit point and
 * drag time to other code. Start builds the finger array, so any method that touches m_fingers
 * needs Start to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputManager : MonoBehaviour 
{
    //--------------------------------------------------------------------------------------------
    // ClickState
    //--------------------------------------------------------------------------------------------
    public enum ClickState
    {
        /// <summary>
        /// Per-finger lifecycle: a press sets justPressed, the next unchanged frame turns it into
        /// stationaryPress, moving past m_minimumDrag turns that into drag, a release sets
        /// justReleased, and the next unchanged frame returns it to none.
        /// </summary>
        none = 0,
        justPressed,
        stationaryPress,
        drag,
        justReleased
    }

    /// <summary>
    /// Tests whether a screen point falls inside a collider's box as seen through a GUI camera.
    /// </summary>
    [System.Serializable] //turn on in inspector script debug
    public class GUICollider
    {
        private Transform m_transform = null;
        private Vector3 m_min;
        private Vector3 m_max;
        private Camera m_cam;
        /// <summary>
        /// IsInside sets this when the camera or transform is gone, and CheckGUIHit then drops the
        /// entry from the list.
        /// </summary>
        public bool m_isObsolete;
        /// <summary>
        /// New entries start inactive, so IsInside returns false until SetGUIColliderActivity
        /// enables them.
        /// </summary>
        private bool m_active = false;

        public GUICollider(Collider c, Camera guiCamera)
        {
            m_cam = guiCamera;
            m_transform = c.transform;
            // The corners are captured once, in local space, and mapped back through the current
            // transform and camera on each IsInside call. A moved or scaled object is therefore
            // tested where it is now, but a later change to the collider's own size is not picked
            // up.
            m_min =  c.transform.InverseTransformPoint(c.bounds.min);
            m_max = c.transform.InverseTransformPoint(c.bounds.max);
            m_isObsolete = false;
        }
        public Transform GetTransform { get { return m_transform; } }
        public void SetActivity(bool enable)
        {
            m_active = enable;
        }
        public bool IsInside(float screenX, float screenY)
        {
            if (!m_active) return false;
            // A destroyed camera or transform compares equal to null under Unity's object
            // equality, so this marks the entry for removal.
            if (m_cam == null || m_transform == null)
            {
                m_isObsolete = true; return false;
            }
            Vector3 check_min = m_cam.WorldToScreenPoint(m_transform.TransformPoint(m_min));
            Vector3 check_max = m_cam.WorldToScreenPoint(m_transform.TransformPoint(m_max));
            // The comparisons are strict, so a point exactly on an edge counts as outside. For
            // example, corners mapping to (100,50) and (200,80) accept (150,60) but reject
            // (100,60).
            if (screenX > check_min.x && screenX < check_max.x && screenY > check_min.y && screenY < check_max.y)
                return true;
            return false;
        }

    }
    //--------------------------------------------------------------------------------------------
    // unlock protection element
    //--------------------------------------------------------------------------------------------
    public enum UnlockSwipe
    {
        Disabled = 0,
        Left,
        Right,
        Up,
        Down
    }

    /// <summary>
    /// Receives the unlock-swipe result: true for a long enough swipe within the angle limit in the
    /// requested direction, false for a backward, sideways or diagonal one.
    /// </summary>
    public delegate void CPCallBack(bool success);
    private CPCallBack m_childProtectCallback = null;



    /// <summary>
    /// When set, GetMouseInput spins after processing for up to 1/35 s (about 28.6 ms) of real
    /// time, or one million iterations, whichever ends first.
    /// </summary>
    public bool m_limitFPS = false; //turn off in inspector
    public bool m_displayInputLabels = false; //turn off in inspector

    /// <summary>
    /// Gates click, drag and pinch handling in Update. While it is false, the camera speed still
    /// updates but the camera position does not.
    /// </summary>
    public bool m_inputEnabled;

    private static InputManager s_instance;

    private CameraScrolling m_cameraScroll;
    private Finger[] m_fingers;
    [HideInInspector]
    public int m_maxFingers = 3;
    [HideInInspector]
    public float m_minimumDrag = 8.0f;
    private bool m_pinchedDragActive = false;
    private float[] m_pinchedDragCenter = new float[2];
    /// <summary>
    /// Disabled turns swipe checking off. Any other value makes GetDrag test fingers that have just
    /// been released with CheckUnlockDrag.
    /// </summary>
    private UnlockSwipe m_childProtectUnlockSwipeDirection = UnlockSwipe.Disabled;
    private float m_swipeDistance = 0;
    /// <summary>
    /// Reciprocals of the screen size, taken once in Start, that turn pixel deltas into fractions
    /// of the screen. A later resolution change is not picked up.
    /// </summary>
    private float m_invScreenHeight;
    private float m_invScreenWidth;

    /// <summary>
    /// World-space point of the latest raycast that found an Interactor, written by
    /// CheckInteractorCollision.
    /// </summary>
    private static float s_lastEventX = 0.0f;
    private static float s_lastEventY = 0.0f;
    private static float s_lastEventZ = 0.0f;
    /// <summary>
    /// Time.time of the last frame in which GetDrag handled a drag.
    /// </summary>
    private static float s_lastDrag = 0.0f;
    /// <summary>
    /// Cleared at the start of every GetDrag and set only by single-finger drags; two-finger drags
    /// leave it false.
    /// </summary>
    private static bool s_isDragging;

    /// <summary>
    /// Created on the first registration. CheckGUIHit nulls obsolete entries and removes nulls.
    /// </summary>
    private List<GUICollider> m_guiCollider;

    //--------------------------------------------------------------------------------------------
    // awake
    //--------------------------------------------------------------------------------------------    
    void Awake()
    {
        // A second instance only logs an error, and the one that wakes last becomes the instance.
        if (s_instance != null && s_instance != this)
            Debug.LogError("Two or more InputManager found!");
        s_instance = this;
    }
    //--------------------------------------------------------------------------------------------
    // GetInstance
    //--------------------------------------------------------------------------------------------   
    public static InputManager GetInstance()
    {
        // Logs and still returns null when no instance has woken yet.
        if (s_instance == null)
        {
            Debug.LogError("InputManager singleton not found!");
        }
        return s_instance;
    }

    //--------------------------------------------------------------------------------------------
    // GetLast Event
    //--------------------------------------------------------------------------------------------   
    static public float GetLastEventX { get { return s_lastEventX; } }
    static public float GetLastEventY { get { return s_lastEventY; } }
    static public float GetLastEventZ { get { return s_lastEventZ; } }

    static public float LastDragInput { get { return s_lastDrag; } }
    static public bool IsDragging { get { return s_isDragging; } }

    //--------------------------------------------------------------------------------------------
    // Input enable disable
    //--------------------------------------------------------------------------------------------   

    static public void SetUnlockSwipeCheck(UnlockSwipe swipeDirection, CPCallBack callback)
    {
        // Disabling moves each finger's click position to its current position, which discards the
        // swipe offset measured so far. This reads s_instance and its m_fingers directly, so it
        // needs an awake instance whose Start has run.
        if (swipeDirection == UnlockSwipe.Disabled)
        {
            foreach (Finger f in s_instance.m_fingers)
                s_instance.ForceResetClickPosition(f);
        }
        s_instance.m_childProtectUnlockSwipeDirection = swipeDirection;
        s_instance.m_childProtectCallback = callback;
    }

    public void EnableInput(bool resetZ, bool enableScrolling)
    {
        if (!m_inputEnabled)
        {
            m_inputEnabled = true;
        }

        // Both branches broadcast the scroll lock to the current stage's UI. Passing false does
        // not turn the CameraScrolling component off; only DisableInput does that.
        if (m_cameraScroll != null)
        {
            if (enableScrolling)
            {
                GameManager.GetInstance.GetCurrentStage.BroadcastMessage("EnableUIControls", "scrollLocked");
                m_cameraScroll.enabled = true;
            }
            else
            {
                GameManager.GetInstance.GetCurrentStage.BroadcastMessage("DisableUIControls", "scrollLocked");
            }
            // resetZ is forwarded to the camera's reset whichever scroll branch ran.
            m_cameraScroll.ResetDynamicParameters(resetZ);
        }
    }

    public void DisableInput()
    {
        m_inputEnabled = false;
        if (m_cameraScroll != null)
        {
            m_cameraScroll.enabled = false;
        }
        // Only the state is cleared; each finger keeps its interactor link and camera-control
        // flag.
        foreach (Finger f in m_fingers)
        {
            f.m_state = ClickState.none;
        }
    }

    //--------------------------------------------------------------------------------------------
    // GUI Colliders
    //--------------------------------------------------------------------------------------------

    public void RegisterGUICollider(Collider c, Camera guiCamera)
    {
        if (m_guiCollider == null) m_guiCollider = new  List<GUICollider>();
        // Duplicates are not checked, and SetGUIColliderActivity changes only the first entry that
        // matches a transform.
        m_guiCollider.Add(new GUICollider(c, guiCamera));
    }
    public void SetGUIColliderActivity(Collider c, bool enable)
    {
        if (m_guiCollider != null)
            for (int i = 0; i < m_guiCollider.Count; i++)
            {
                // Entries are matched by transform, stopping at the first match. c.transform is
                // read on each pass, so c must be non-null whenever the list has entries.
                if (m_guiCollider[i] != null && m_guiCollider[i].GetTransform == c.transform)
                {
                    m_guiCollider[i].SetActivity(enable);
                    break;
                }
            }

    }

    //--------------------------------------------------------------------------------------------
    // Start / Update / MinigameCamera
    //--------------------------------------------------------------------------------------------
    void Start()
    {
        m_fingers = new Finger[m_maxFingers];
        for (int i = 0; i < m_maxFingers; i++)
        {
            // Slot i gets finger id i, which GetTouchInput compares with Touch.fingerId.
            m_fingers[i] = new Finger();
            m_fingers[i].m_fingerID = i;
        }
        m_invScreenHeight = 1f / Screen.height;
        m_invScreenWidth = 1f / Screen.width;
        // Only picks up the CameraScrolling present on the main camera now; call UpdateMainCamera
        // again if the main camera changes.
        UpdateMainCamera();
    }

    void Update()
    {
        //Editor Camera controls!
        if (Application.isEditor)
        {
            if (Input.GetKey(KeyCode.O) && m_cameraScroll != null)
            {
                m_cameraScroll.InputPinch(0.333f * Time.deltaTime);
                TutorialManager.UserInputPinched(0.333f * Time.deltaTime);
            }
            if (Input.GetKey(KeyCode.I) && m_cameraScroll != null)
            {
                m_cameraScroll.InputPinch(-0.333f * Time.deltaTime);
                TutorialManager.UserInputPinched(-0.333f * Time.deltaTime);
            }
        }

        if (Debug.isDebugBuild || Application.isEditor)
        {
            // The release check runs after the press check in the same frame, so with multitouch
            // enabled and fewer than three touches the time scale ends the frame at 1.
            if (Input.GetKeyDown(KeyCode.Space) || (Input.multiTouchEnabled && Input.touchCount >= 3))
            {
                Time.timeScale = 10;
            }
            if (Input.GetKeyUp(KeyCode.Space) || (Input.multiTouchEnabled && Input.touchCount < 3))
            {
                Time.timeScale = 1;
            }
        }

        //on android it closes the bookmark and the quit dialog
        ProcessAndroidKeys();

        // The order matters, because GetDrag and GetPinch read the states and per-frame movement
        // that GetClickChanges has just written.
        if (m_inputEnabled)
        {
            GetClickChanges();
            GetDrag();
            GetPinch();
        }

        // Uses the Unity object's bool conversion, so a destroyed camera component is skipped.
        if (m_cameraScroll && m_cameraScroll.enabled)
        {
            m_cameraScroll.UpdateCameraSpeed();
            if (m_inputEnabled)
            {
                m_cameraScroll.UpdateCameraPosition();
            }
        }
    }
    
    public void UpdateMainCamera()
    {
        if (Camera.main != null)
        {
            // When there is no main camera, the previous m_cameraScroll is kept.
            m_cameraScroll = (Camera.main.GetComponent(typeof(CameraScrolling))) as CameraScrolling;
        }
        if (m_cameraScroll == null && Debug.isDebugBuild) Debug.LogWarning("CameraScrolling script not found on MainCamera", this);
    }

    /// <summary>
    /// Runs before the m_inputEnabled check in Update, so Menu toggles the bookmark slider and
    /// Escape opens the quit dialog even while input is disabled. The tagged objects are looked up
    /// on each key release.
    /// </summary>
    private void ProcessAndroidKeys()
    {
        if (Input.GetKeyUp(KeyCode.Menu))
        {
            GameObject bookmarkObject = GameObject.FindGameObjectWithTag("BookMarkGUI");
            if (bookmarkObject != null)
            {
                GUISlider slider = bookmarkObject.GetComponent<GUISlider>();
                if (slider != null)
                {
                    SoundManager.PlayClickSound(SoundManager.ClickSound.Default);
                    slider.OnArrowButton();
                }
            }
        }
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            GameObject go = GameObject.FindGameObjectWithTag("QuitAppGUI");
            if (go != null)
            {
                QuitAppGUI quitGUI = go.GetComponent<QuitAppGUI>();
                if (quitGUI != null)
                {
                    SoundManager.PlayClickSound(SoundManager.ClickSound.Default);
                    quitGUI.ShowQuitDialog();
                }
            }
        }
    }

    //--------------------------------------------------------------------------------------------
    // GetClickChanges
    //--------------------------------------------------------------------------------------------
    private void GetClickChanges()
    {
        // on windows platform use mouse emulation
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            // The editor counts as non-mobile here, so touch handling only runs in Android and
            // iPhone players; the mouse drives finger 0 everywhere else.
            GetMouseInput();
        }
        else
        {
            GetTouchInput();
        }
    }

    private void GetMouseInput()
    {
        // Uses the codes ProcessClickEvents expects: 0 for no change, 1 for pressed, 2 for
        // released.
        int state = 0;
        if (Input.GetMouseButtonDown(0))
        {
            state = 1;}
        else if (Input.GetMouseButtonUp(0))
        {
            state = 2;
        }
        // Movement is the pixel change since the previous frame, then scaled to a screen fraction,
        // while the position stays in pixels. On a 1920-pixel-wide screen, a 96-pixel move gives
        // 0.05.
        m_fingers[0].m_movementX = Input.mousePosition.x - m_fingers[0].m_positionX;
        m_fingers[0].m_movementY = Input.mousePosition.y - m_fingers[0].m_positionY;
        m_fingers[0].m_positionX = Input.mousePosition.x;
        m_fingers[0].m_positionY = Input.mousePosition.y;
        m_fingers[0].m_movementX *= m_invScreenWidth;
        m_fingers[0].m_movementY *= m_invScreenHeight;


        // The state must change before CheckForDrag reads it, and StoreClickPosition must see
        // justPressed in the same frame as the press to record where it began.
        ProcessClickEvents(m_fingers[0], state);
        CheckForDrag(m_fingers[0]);
        StoreClickPosition(m_fingers[0]);

        if (m_limitFPS)
        {
            float t = Time.realtimeSinceStartup;
            float waitTime = 1.0f / 35.0f;
            // The busy-wait measures 1/35 s from this point on, not from the start of the frame.
            for (int i = 0; t+waitTime> Time.realtimeSinceStartup && i < 1000000;++i)
            { 
                
            }
        }
    }

    private void GetTouchInput()
    {
        Touch[] myTouches = Input.touches;
        
        if (myTouches.Length > 0)
        {
            for (int i = 0; i < myTouches.Length; i++)
            {
                for (int j = 0; j < m_fingers.Length; j++)
                {
                    // Touches are tied to slots by fingerId, and touches with no matching slot are
                    // skipped.
                    if (myTouches[i].fingerId == m_fingers[j].m_fingerID)
                    {

                        int state = 0;
                        // Began maps to 1, Ended or Canceled to 2, and Moved or Stationary stay 0.
                        if (myTouches[i].phase == TouchPhase.Began)
                        {
                            state = 1;
                        }
                        if (myTouches[i].phase == TouchPhase.Ended || myTouches[i].phase == TouchPhase.Canceled)
                        {
                            state = 2;
                        }
                        // On Began the movement is measured from where the slot's finger was last
                        // seen. Nothing reads it that frame, because drags only use movement in
                        // the drag state.
                        m_fingers[j].m_movementX = myTouches[i].position.x - m_fingers[j].m_positionX;
                        m_fingers[j].m_movementY = myTouches[i].position.y - m_fingers[j].m_positionY;
                        m_fingers[j].m_positionX = myTouches[i].position.x;
                        m_fingers[j].m_positionY = myTouches[i].position.y;
                        m_fingers[j].m_movementX *= m_invScreenWidth;
                        m_fingers[j].m_movementY *= m_invScreenHeight;
                        ProcessClickEvents(m_fingers[j], state);
                        CheckForDrag(m_fingers[j]);
                        StoreClickPosition(m_fingers[j]);
                    }
                }
            }
        }
        else
        {
            // With no touches, every slot advances as if unchanged and its movement is zeroed.
            // While other fingers are still down, a lifted finger's slot is not visited and keeps
            // its state.
            for (int i = 0; i < m_fingers.Length; i++)
            {
                ProcessClickEvents(m_fingers[i],0);
                m_fingers[i].m_movementX = 0;
                m_fingers[i].m_movementY = 0;
            }
        }
    }

    void ProcessClickEvents(Finger finger, int state)
    {
        // A press on an active GUI collider returns early, so the finger keeps its previous state
        // and links no interactor.
        if (state == 1) //finger pressed down
        {
            if (GameManager.GetInstance != null)
            {
                if (GameManager.GetInstance.GetCurrentStage != null)
                {
                    //check the gui colliders first for the presse event.
                    if (CheckGUIHit(finger.m_positionX, finger.m_positionY))
                        return;
                }
                else
                    Debug.Log("Missing currentStage!");
            }
            finger.m_state = ClickState.justPressed;

            // Remembers the interactor under the press so the release can tell a click from a
            // slide-off.
            finger.m_interactorLink = CheckInteractorCollision(finger.m_positionX, finger.m_positionY);
            if (finger.m_interactorLink != null) finger.m_interactorLink.InputPressed();

        }
        else if (state == 2) //finger released
        {
            // Click feedback appears only for a release that was not a drag and is not over stage
            // GUI.
            if (finger.m_state != ClickState.drag && (GameManager.GetInstance.GetCurrentStage == null ||
                !GameManager.GetInstance.GetCurrentStage.TestForGUI(finger.m_positionX, finger.m_positionY)))
                VisualClickFeedback.Clicked(finger.m_positionX, finger.m_positionY);
            if (finger.m_interactorLink != null)
            {
                // InputReleased(true) is sent only when the raycast at release finds the same
                // interactor as at press; that case also counts as a tutorial trigger.
                if (CheckInteractorCollision(finger.m_positionX, finger.m_positionY) == finger.m_interactorLink)
                {
                    finger.m_interactorLink.InputReleased(true);
                    TutorialManager.UserInputInteractorTriggered();
                }
                else
                {
                    finger.m_interactorLink.InputReleased(false);
                }
            }

            // Pairs with the InputPressed sent in CheckForDrag, and only for the finger that took
            // camera control there.
            if (m_cameraScroll && finger.m_hasCameraControl) 
            {
                m_cameraScroll.InputReleased();
                finger.m_hasCameraControl = false;
            }
            // Reached even when the press was swallowed by GUI, so a finger can go from none
            // straight to justReleased.
            finger.m_state = ClickState.justReleased;
        }
        else if (state == 0)
        {
            // An unchanged frame moves justPressed to stationaryPress. After justReleased, it
            // clears the state and the interactor link.
            if (finger.m_state == ClickState.justPressed)
                finger.m_state = ClickState.stationaryPress;
            else if (finger.m_state == ClickState.justReleased)
            {
                finger.m_state = ClickState.none;
                finger.m_interactorLink = null;
            }
        }
    }

    private void CheckForDrag(Finger finger)
    {
        // Only a stationaryPress can turn into a drag, so movement in the press frame itself never
        // counts.
        if (finger.m_state == ClickState.stationaryPress)
        {
            if ((Mathf.Abs(finger.m_positionX - finger.m_clickPositionX) > m_minimumDrag) ||
                (Mathf.Abs(finger.m_positionY - finger.m_clickPositionY) > m_minimumDrag))
            {
                finger.m_state = ClickState.drag;
                m_pinchedDragCenter = new float[2];
                if (m_cameraScroll) 
                {
                    // Becoming a drag sends the camera InputPressed and marks this finger as
                    // holding camera control, so its release can send the matching InputReleased.
                    m_cameraScroll.InputPressed();
                }
                finger.m_hasCameraControl = true;
            }
        }
    }

    private void StoreClickPosition(Finger finger)
    {
        // Only the press frame records the start point that CheckForDrag and CheckUnlockDrag
        // measure from.
        if (finger.m_state == ClickState.justPressed)
        {
            finger.m_clickPositionX = finger.m_positionX;
            finger.m_clickPositionY = finger.m_positionY;
        }
    }
            
    private void GetDrag()
    {
        s_isDragging = false;
        // Fewer than two touches: each dragging finger is handled on its own.
        if (Input.touchCount < 2)
        {
            //normal drag movement
            for (int i = 0; i < m_fingers.Length; i++)
            {
                if (m_fingers[i].m_state == ClickState.drag)
                {
                    bool processed = false;
                    // The linked interactor gets the drag first. Only if its InputDrag returns
                    // false does the camera scroll by the same screen-fraction movement.
                    if (m_fingers[i].m_interactorLink != null)
                    {
                        processed = m_fingers[i].m_interactorLink.InputDrag(m_fingers[i].m_movementX, m_fingers[i].m_movementY);
                    }
                    if (!processed && m_cameraScroll)
                    {
                        m_cameraScroll.InputDrag(m_fingers[i].m_movementX, m_fingers[i].m_movementY);
                        TutorialManager.UserInputCameraScrolled(m_fingers[i].m_movementX + m_fingers[i].m_movementY);
                    }
                    s_isDragging = true;
                    s_lastDrag = Time.time;
                }
                else if (m_childProtectUnlockSwipeDirection != UnlockSwipe.Disabled && m_fingers[i].m_state == ClickState.justReleased)
                {
                    // Judges the swipe from the press point to the lift point of the finger that
                    // has just been released.
                    CheckUnlockDrag(m_fingers[i]);
                }
            }
            m_pinchedDragActive = false;
        }
        else if (Input.touchCount == 2)
        {
            int foundFingers = 0;
            Finger[] pinchedFingers = new Finger[2];
            foreach (Finger f in m_fingers)
            {
                // While two fingers are down with a swipe check on, every start point follows its
                // finger, so swipe distance restarts from where the fingers are.
                if (m_childProtectUnlockSwipeDirection != UnlockSwipe.Disabled) //swipe control needs zeroing
                    ForceResetClickPosition(f);
                if (f.m_state == ClickState.drag)
                {
                    pinchedFingers[foundFingers] = f;
                    foundFingers++;
                    if (foundFingers == 2)
                        break;
                }
            }
            if (foundFingers == 2)
            {
                //calculate drag center
                m_pinchedDragCenter[0] = (pinchedFingers[0].m_positionX + pinchedFingers[1].m_positionX) * 0.5f;
                // Midpoint in pixels of the two dragging fingers; for example, (100,200) and
                // (300,400) give (200,300).
                m_pinchedDragCenter[1] = (pinchedFingers[0].m_positionY + pinchedFingers[1].m_positionY) * 0.5f;
                //handle drag
                if (!m_pinchedDragActive)
                {
                    m_pinchedDragActive = true;
                }
                for (int i = 0; i < 2; i++)
                {
                    // Only fingers linked to an interactor move anything here. The camera scrolls
                    // only when that interactor declines the drag, and s_isDragging stays false.
                    if (pinchedFingers[i].m_interactorLink != null)
                    {
                        bool processed = false;
                        if (pinchedFingers[i].m_interactorLink != null)
                        {
                            processed = pinchedFingers[i].m_interactorLink.InputDrag(pinchedFingers[i].m_movementX, pinchedFingers[i].m_movementY);
                        }
                        if (!processed && m_cameraScroll)
                        {
                            m_cameraScroll.InputDrag(pinchedFingers[i].m_movementX, pinchedFingers[i].m_movementY);
                        }
                        s_lastDrag = Time.time;
                    }
                }
            }
        }
        else if (m_childProtectUnlockSwipeDirection != UnlockSwipe.Disabled)
        {
            // Three or more touches: start points only follow the fingers, and no drag is applied.
            foreach (Finger f in m_fingers) ForceResetClickPosition(f);
        }
    }

    void ForceResetClickPosition(Finger finger)
    {
        // Makes the finger's current position the new start point for drag and swipe distances.
        finger.m_clickPositionX = finger.m_positionX;
        finger.m_clickPositionY = finger.m_positionY;
    }

    private void CheckUnlockDrag(Finger dragFinger)
    {
        // The deltas are start minus end, as screen fractions, so a leftward or downward move is
        // positive. Swiping left from x=800 to x=400 on a 1000-pixel screen gives deltaX = 0.4.
        float deltaX = (dragFinger.m_clickPositionX - dragFinger.m_positionX) * m_invScreenWidth;
        float deltaY = (dragFinger.m_clickPositionY - dragFinger.m_positionY) * m_invScreenHeight;
        float distForward = 0;//!! not this direction but reverse
        float distOrthogonalAbs = 0;
        switch (m_childProtectUnlockSwipeDirection)
        {
            case UnlockSwipe.Left:
                distForward = deltaX;
                distOrthogonalAbs = Mathf.Abs(deltaY);
                break;
            case UnlockSwipe.Right:
                distForward = -deltaX;
                distOrthogonalAbs = Mathf.Abs(deltaY);
                break;
            case UnlockSwipe.Up:
                distForward = -deltaY;
                distOrthogonalAbs = Mathf.Abs(deltaX);
                break;
            case UnlockSwipe.Down:
                distForward = deltaY;
                distOrthogonalAbs = Mathf.Abs(deltaX);
                break;
        }       
        
        //30 degree max
        if (distForward > 0.15f)
        {
            // 0.267 is about tan 15°, so the path may lean up to about 15° either side. In the
            // Left example above with deltaY = 0.05, the ratio is 0.125, which succeeds.
            if (Mathf.Abs(distOrthogonalAbs / distForward) < 0.267f)
            {
                m_childProtectCallback(true);
            }
            else
            {
                Debug.Log("Diagonal drag... " + distForward + " <-> " + distOrthogonalAbs);
                m_childProtectCallback(false);
            }
        }
        else if (distForward < -0.15f || distOrthogonalAbs > 0.15f)
            m_childProtectCallback(false);
    }

    private void GetPinch()
    {
        //pinch handling
        if (Input.touchCount >= 2)
        {
            // Uses the first two fingers in the drag state, in slot order; with fewer than two,
            // nothing is zoomed.
            int foundFingers = 0;
            Finger[] pinchedFingers = new Finger[2];
            foreach (Finger f in m_fingers)
            {
                if (f.m_state == ClickState.drag)
                {
                    pinchedFingers[foundFingers] = f;
                    foundFingers++;
                    if (foundFingers == 2)
                        break;
                }
            }
            if (foundFingers == 2)
            {
                if (m_cameraScroll != null)
                {
                    //no need to calculate distance.delta time is applied input movement direction matters most
                    float zoomDir = 0f;
                    float zoomDirX = 0f;
                    float zoomDirY = 0f;
                    //movementX,Y is -1..1 
                    if (Mathf.Sign(pinchedFingers[0].m_movementX) != Mathf.Sign(pinchedFingers[1].m_movementX))
                    {
                        //inwards or outwards?
                        if (pinchedFingers[0].m_positionX < pinchedFingers[1].m_positionX)
                        {
                            // Positive means spreading apart. If the left finger moves -0.01 and
                            // the right one +0.01, the result is 0.02; moving inward gives -0.02.
                            zoomDirX = -pinchedFingers[0].m_movementX + pinchedFingers[1].m_movementX;
                        }
                        else
                        {
                            zoomDirX = pinchedFingers[0].m_movementX - pinchedFingers[1].m_movementX;
                        }
                    }
                    if (Mathf.Sign(pinchedFingers[0].m_movementY) != Mathf.Sign(pinchedFingers[1].m_movementY))
                    {
                        //inwards or outwards?
                        if (pinchedFingers[0].m_positionY < pinchedFingers[1].m_positionY)
                        {
                            zoomDirY = -pinchedFingers[0].m_movementY + pinchedFingers[1].m_movementY;
                        }
                        else
                        {
                            zoomDirY = pinchedFingers[0].m_movementY - pinchedFingers[1].m_movementY;
                        }
                    }
                    // The two axes add up, so a diagonal spread counts on both.
                    zoomDir = zoomDirX + zoomDirY;
                    
                    m_cameraScroll.InputPinch(zoomDir);
                    TutorialManager.UserInputPinched(zoomDir);
                }
            }
        }
    }

    //===================================================================
    //Handling Raycast to find clicked interactables
    //===================================================================
    private Interactor CheckInteractorCollision(float posX, float posY)
    {
        // Casts from the main camera, not from any GUI camera.
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(posX, posY, 0));
        RaycastHit hit;
        
        // Casts up to 10000 units against every layer except the InteractorOverviewArea layer.
        // Only the nearest hit is examined, so an object without an Interactor blocks anything
        // behind it.
        if (Physics.Raycast(ray, out hit, 10000, ~(1 << InteractorOverviewArea.GetLayer)))
        {            
            Collider c = hit.collider;
            if (c != null)
            {
                Interactor interactor = c.GetComponent(typeof(Interactor)) as Interactor;
                if (interactor != null)
                {
                    // The hit point is stored only when an Interactor is found, so the static
                    // values keep the previous hit otherwise.
                    s_lastEventX = hit.point.x;
                    s_lastEventY = hit.point.y;
                    s_lastEventZ = hit.point.z;
                    return interactor;
                }
            }
        }
        return null;
    }

    private bool CheckGUIHit(float screenX, float screenY)
    {
        bool ret = false;
        if (m_guiCollider != null)
        {
            bool toRemove = false;
            for (int i = 0; i < m_guiCollider.Count; i++)
            {
                if (m_guiCollider[i] != null)
                {
                    // Once ret is true, the || skips IsInside for later entries, so those entries
                    // are not marked obsolete on this pass.
                    ret = ret || m_guiCollider[i].IsInside(screenX, screenY);
                    if (m_guiCollider[i].m_isObsolete)
                    {
                        toRemove = true;
                        m_guiCollider[i] = null;
                    }
                }
                else
                {
                    toRemove = true;
                }
            }
            if (toRemove)
            {
                // List.Remove deletes only the first null, so any further nulls are removed on
                // later calls.
                m_guiCollider.Remove(null);
            }
        }
        return ret;
    }
}
