// Template custom interaction
using UnityEngine;
using System.Collections;

/// <summary>
/// Switches a SkinnedMeshRenderer on and off as InteractionBase reports the object coming on or off
/// screen.
/// </summary>
public class SpriteManagerUpdater : InteractionBase
{
    public bool m_updateBoundsWhenPlaying = false;
    private SkinnedMeshRenderer m_meshRenderer;

	public override bool NotifyWhenOffscreen { get { return true; } }

    protected override void OnAwake()
    {
        // Set a custom name here if you want
        m_name = "SpriteManagerUpdaterInstance";
        
        m_meshRenderer = GetComponent (typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
        // Without a SkinnedMeshRenderer the component destroys itself, because OnScreen and
        // OffScreen use it.
        if (m_meshRenderer == null) {
            Destroy (this);
        }
        bool hasPathAnim = false;
        // hasPathAnim is false here, so m_updateBoundsWhenPlaying alone decides
        // updateWhenOffscreen.
        StartCoroutine (DisableUpdateOffscreen (hasPathAnim));
    }

    IEnumerator DisableUpdateOffscreen( bool hasPathAnim )
    {
        // Waits one frame before setting the flag.
        yield return null;
        m_meshRenderer.updateWhenOffscreen = hasPathAnim || m_updateBoundsWhenPlaying;
    }

    public override void OnScreen()
    {
        if (m_enableDebugLog)
            Debug.Log("OnScreen -> enabling", this);
        // Only the renderer is toggled; the GameObject and this component stay active.
        m_meshRenderer.enabled = true;
        base.OnScreen();
    }

    public override void OffScreen ()
    {
        if (m_enableDebugLog)
            Debug.Log("OffScreen -> disabling", this);
        m_meshRenderer.enabled = false;
        base.OffScreen ();
    }
}
