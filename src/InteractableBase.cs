/*
 * Interactables pass play, stop and reset triggers along links to receiver Interactables. Each
 * trigger walks m_linkedReceiverList, and PlayOnSelection maps the incoming trigger through that
 * target's flags to a set of outgoing triggers. A DelayedTrigger coroutine then fires them on the
 * receiver after its delay. traceDepth grows by one per hop and ends a chain at c_maxTraceDepth,
 * but a positive delay restarts the count. A target fires only when every interactable in its
 * m_OnlyWhenReady list reports ready. A separate chain follows m_updateReceiver synchronously.
 */
using System.Collections;
using UnityEngine;

//--------------------------------------------------------------------------------------------
// InteractableTarget
//--------------------------------------------------------------------------------------------
[System.Serializable]
public class InteractableTarget
{
    /// <summary>
    /// Nine flags map each incoming trigger (Start, Stop, Reset) to the triggers sent to
    /// m_receiver; by default each trigger passes through unchanged.
    /// </summary>
    public Interactable m_receiver;
    /// <summary>
    /// Passed to the receiver's InteractablePlay when the outgoing set includes Play.
    /// </summary>
    public int m_parameter;
    /// <summary>
    /// Seconds to wait before firing. Any positive value makes DelayedTrigger restart the trace
    /// depth at 1.
    /// </summary>
    public float m_delay;
    public bool m_Start2Start = true;
    public bool m_Start2Stop = false;
    public bool m_Start2Reset = false;
    public bool m_Stop2Start = false;
    public bool m_Stop2Stop = true;
    public bool m_Stop2Reset = false;
    public bool m_Reset2Start = false;
    public bool m_Reset2Stop = false;
    public bool m_Reset2Reset = true;
}

[System.Serializable]
public class InteractableTargetGroup
{
    public InteractableTarget[] targets;
}

//--------------------------------------------------------------------------------------------
// Interactable
//--------------------------------------------------------------------------------------------
public abstract class Interactable : InteractionBase
{
    /// <summary>
    /// Bit values, so PlayOnSelection can combine several triggers and DelayedTrigger can test each
    /// one.
    /// </summary>
    protected enum PlayOnTrigger
    {
        None = 0, //only for script use to disable triggering target
        Play = 1,
        Stop = 2,
        Reset = 4
    }
    /// <summary>
    /// Hop limit that stops trigger and update chains which loop back on themselves.
    /// </summary>
    protected const int c_maxTraceDepth = 20;

    //When update called this will recieve and react
    public Interactable[] m_updateReceiver;

    protected bool m_playing = false;

    //synronize this animatedinteractor with other ones - obsolete and bad
    private bool m_IsReady = true;

    /// <summary>
    /// Subclasses set this flag. Other interactables read it through IsReady when they list this
    /// one in m_OnlyWhenReady.
    /// </summary>
    protected bool m_isReady { get { return m_IsReady; } set { m_IsReady = value; } }
    public bool IsReady { get { return m_isReady; } }

    public bool CheckSyncronizedInteractables()
    {
        // Returns true for an empty list. If any entry is not ready, DelayedTrigger drops the
        // trigger rather than retrying it.
        foreach(Interactable interactable in m_OnlyWhenReady)
        {
            if (!interactable.IsReady)
            {
                return false;
            }
        }
        return true;
    }

    protected override void OnAwake()
    {
        // Debug logging stays on only when it is also enabled globally, and it is decided before
        // the base Awake logic runs.
        m_enableDebugLog = m_enableDebugLog && GameManager.DebugEnabled;
        base.OnAwake();
    }

    //--------------------------------------------------------------------------------------------
    // triggered by user input (parameter from animation end trigger)
    //--------------------------------------------------------------------------------------------
    public virtual void InteractablePlay(int param, int traceDepth)
    {
        Used();
        if (m_enableDebugLog) Debug.Log(Helper.GetDebugFrame() + "InteractablePlay -> " + this.name + " / " +
            m_name + " with param: " + param, this);
     
        // With no delay, StartCoroutine runs the body at once, so each receiver fires before the
        // loop moves on and chains run depth first.
        for (int i = 0; i < m_linkedReceiverList.Length; ++i)
        {
            if (m_linkedReceiverList[i].m_receiver != null)
            {
                // With the default flags this gives Play alone. If m_Start2Stop is also set, it
                // gives Play|Stop, which is 3.
                PlayOnTrigger playMode = PlayOnSelection(m_linkedReceiverList[i], PlayOnTrigger.Play);
                StartCoroutine(DelayedTrigger(m_linkedReceiverList[i].m_receiver, m_linkedReceiverList[i].m_delay,
                    m_linkedReceiverList[i].m_parameter, playMode, traceDepth));
            }
        }
    }
    //--------------------------------------------------------------------------------------------
    // triggered by user input
    //--------------------------------------------------------------------------------------------
    public virtual void InteractableStop(int traceDepth)
    {
        Used();
        if (m_enableDebugLog) Debug.Log(Helper.GetDebugFrame() + "InteractableStop -> " + this.name + 
            "/" + m_name, this);

        for (int i = 0; i < m_linkedReceiverList.Length; ++i)
        {
            if (m_linkedReceiverList[i].m_receiver != null)
            {
                // A Stop trigger goes through the same mapping, using the Stop2 flags.
                PlayOnTrigger playMode = PlayOnSelection(m_linkedReceiverList[i], PlayOnTrigger.Stop);
                StartCoroutine(DelayedTrigger(m_linkedReceiverList[i].m_receiver, m_linkedReceiverList[i].m_delay,
                    m_linkedReceiverList[i].m_parameter, playMode, traceDepth));
            }
        }        
    }

    public virtual void InteractableReset(int traceDepth)
    {
        Used();
        if (m_enableDebugLog) Debug.Log(Helper.GetDebugFrame() + "InteractableReset -> " + this.name, this);

        for (int i = 0; i < m_linkedReceiverList.Length; ++i)
        {
            if (m_linkedReceiverList[i].m_receiver != null)
            {
                // A Reset trigger uses the Reset2 flags.
                PlayOnTrigger playMode = PlayOnSelection(m_linkedReceiverList[i], PlayOnTrigger.Reset);
                StartCoroutine(DelayedTrigger(m_linkedReceiverList[i].m_receiver, m_linkedReceiverList[i].m_delay,
                    m_linkedReceiverList[i].m_parameter, playMode, traceDepth));
            }
        }
    }

    //--------------------------------------------------------------------------------------------
    //both clicked and dragged
    //--------------------------------------------------------------------------------------------
    public virtual void InteractableDrag(float dX, float dY) { }

    //--------------------------------------------------------------------------------------------
    // trigger update call
    //--------------------------------------------------------------------------------------------
    public virtual void InteractableUpdate (int traceDepth)
    {
        // A loop of update receivers stops at c_maxTraceDepth, like the triggers; every
        // m_updateReceiver entry must be non-null.
        for (int i = 0; i < m_updateReceiver.Length && traceDepth < c_maxTraceDepth; ++i)
        {
            if (m_enableDebugLog) Debug.Log(Helper.GetDebugFrame() + "InteractableUpdate -> " +this.name+
                " -> calls " + m_updateReceiver[i], this);
            m_updateReceiver[i].InteractableUpdate(traceDepth + 1);
        }
    }

    //--------------------------------------------------------------------------------------------
    // types of play selection inside a target group
    //--------------------------------------------------------------------------------------------
    protected PlayOnTrigger PlayOnSelection(InteractableTarget target, PlayOnTrigger inputMode)
    {
        // Stays None when no flag for this input is set, and DelayedTrigger then fires nothing.
        PlayOnTrigger targetMode = PlayOnTrigger.None;
        switch (inputMode)
        {
            case PlayOnTrigger.Play:
                if (target.m_Start2Start) targetMode = targetMode | PlayOnTrigger.Play;
                if (target.m_Start2Stop) targetMode = targetMode | PlayOnTrigger.Stop;
                if (target.m_Start2Reset) targetMode = targetMode | PlayOnTrigger.Reset;
                break;
            case PlayOnTrigger.Stop:
                if (target.m_Stop2Start) targetMode = targetMode | PlayOnTrigger.Play;
                if (target.m_Stop2Stop) targetMode = targetMode | PlayOnTrigger.Stop;
                if (target.m_Stop2Reset) targetMode = targetMode | PlayOnTrigger.Reset;
                break;
            case PlayOnTrigger.Reset:
                if (target.m_Reset2Start) targetMode = targetMode | PlayOnTrigger.Play;
                if (target.m_Reset2Stop) targetMode = targetMode | PlayOnTrigger.Stop;
                if (target.m_Reset2Reset) targetMode = targetMode | PlayOnTrigger.Reset;
                break;
        }
        return targetMode;
    }

//--------------------------------------------------------------------------------------------
    protected IEnumerator DelayedTrigger(Interactable target, float delay, int param, PlayOnTrigger playMode, int traceDepth)
    {
        // The depth is checked before any wait, using the depth the trigger arrived with.
        if (traceDepth < c_maxTraceDepth)
        {
            if (target.CheckSyncronizedInteractables())
            {
                if(delay > 0)
                {
                    yield return new WaitForSeconds(delay);
                    // After a wait the count starts again at 1, so a cycle containing a delay
                    // keeps running instead of stopping at c_maxTraceDepth.
                    traceDepth = 1;
                }
                // When several bits are set they fire in the order play, stop, reset, each one hop
                // deeper.
                if ((playMode & PlayOnTrigger.Play) == PlayOnTrigger.Play) target.InteractablePlay(param, traceDepth + 1);
                if ((playMode & PlayOnTrigger.Stop) == PlayOnTrigger.Stop) target.InteractableStop(traceDepth + 1);
                if ((playMode & PlayOnTrigger.Reset) == PlayOnTrigger.Reset) target.InteractableReset(traceDepth + 1);
            }
        }
        else if (Application.isEditor)
            Debug.LogWarning(Helper.GetDebugFrame() + " --- TRACE DEPTH REACHED: " + traceDepth + " (" +
                m_name + " -> " + playMode + "(1 play, 2 stop, 4 reset) "+ " -> " + target.m_name + ")", this);
    }

}
