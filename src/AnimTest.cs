/*
 * Lets a user scrub an enter animation by hand, and offers calls that prepare or play separate
 * enter and leave clips. Start looks up both clip states, freezes them at speed 0, plays them and
 * prepares the enter pose. Update then moves a 0..1 progress value with the arrow keys, and
 * SetProgress samples the enter clip at that point. The Prepare methods sample a still pose. The
 * Play methods set the direction through a speed of +1 or -1, start playback and play an optional
 * sound.
 */
using UnityEngine;

public class AnimTest : MonoBehaviour {
	
	public AnimationClip m_enterAnimation;
	public bool m_reverseEnterAnimation;
	
	public AnimationClip m_leaveAnimation;
	public bool m_reverseLeaveAnimation;
 
	public AudioClip m_enterClip;
	public AudioClip m_leaveClip;

	GameObject m_transformStorage;

    AnimationState m_enterAnimState;
    AnimationState m_leaveAnimState;
	
	// Use this for initialization
	void Start () {
        // Both clips must be in this object's Animation component; an unassigned clip field throws
        // here.
        m_enterAnimState = animation[m_enterAnimation.name];
        m_leaveAnimState = animation[m_leaveAnimation.name];
		
		// Speed 0 holds both states still, so the normalizedTime set later decides the pose
		// instead of the clock.
		m_enterAnimState.speed = 0f;
		m_leaveAnimState.speed = 0f;
		
		m_enterAnimState.wrapMode = WrapMode.Once;
		m_leaveAnimState.wrapMode = WrapMode.Once;
		
		animation.Play();
		PrepareEnterAnimation();
	}
	float progress = 0;
	// Update is called once per frame
	void Update () {
		float oldProgress = progress;
		
		if (Input.GetKey(KeyCode.UpArrow))
		{
			// At a quarter per second, holding the key for 4 seconds moves progress from 0 to 1.
			progress += Time.deltaTime * 0.25f;	
		}
		
		if (Input.GetKey(KeyCode.DownArrow))
		{
			progress -= Time.deltaTime * 0.25f;	
		}
		
		// The value is clamped and sampled only when a key changed it; for example, 0.98 plus 0.05
		// becomes 1.
		if (oldProgress != progress)
		{
			progress = Mathf.Clamp01(progress);
		
			SetProgress(progress);
		}
	}
	
	public void PrepareEnterAnimation()
	{
		m_enterAnimState.enabled = true;
		m_leaveAnimState.enabled = false;
		
		// A reversed clip starts at its end (1) so that it runs backward from there.
		m_enterAnimState.normalizedTime = (m_reverseEnterAnimation ? 1 : 0);
		
		// Sample applies the pose right away instead of waiting for the next animation update.
		animation.Sample();
	}
	
	public void PrepareLeaveAnimation()
	{
		m_enterAnimState.enabled = false;
		m_leaveAnimState.enabled = true;
		
		m_leaveAnimState.normalizedTime = (m_reverseLeaveAnimation ? 1 : 0);
		// A speed of -1 together with a start time of 1 plays the leave clip from its end back to
		// its start.
		m_leaveAnimState.speed =  (m_reverseLeaveAnimation ? -1 : 1);
		
		animation.Sample();
	}
	
	public void PlayEnterAnimation()
	{
		m_enterAnimState.enabled = true;
		m_leaveAnimState.enabled = false;
		 
		m_enterAnimState.normalizedTime = (m_reverseEnterAnimation ? 1 : 0);
		m_enterAnimState.speed =  (m_reverseEnterAnimation ? -1 : 1);
		
		animation.Play();
		
		if ( m_enterClip != null )
		{
			SoundManager.PlayClip(m_enterClip);
		}
	}
	
	public void PlayLeaveAnimation()
	{
		m_enterAnimState.enabled = false;
		m_leaveAnimState.enabled = true;

		m_leaveAnimState.normalizedTime = (m_reverseLeaveAnimation ? 1 : 0);
		m_leaveAnimState.speed = (m_reverseLeaveAnimation ? -1 : 1);
		 
		animation.Play();
		
		if ( m_leaveClip != null )
		{
			SoundManager.PlayClip(m_leaveClip);
		}
	}
	
	public void SetProgress(float progress)
	{
        // Progress maps straight to the enter clip's normalizedTime, and m_reverseEnterAnimation
        // is not applied here.
        animation[m_enterAnimation.name].normalizedTime = (progress);
        animation.Sample();
	}
}
