using UnityEngine;

public abstract class InteractionBase : MonoBehaviour
{
	public string m_name = string.Empty;
	public bool m_enableDebugLog = false;
	public InteractableTarget[] m_linkedReceiverList;
	public Interactable[] m_OnlyWhenReady;

	private int m_useCount = 0;
	private bool m_onScreen = true;

	/// <summary>
	/// Only interactions that return true get OnScreen/OffScreen when their renderer's bounds
	/// come into or leave the main camera's view.
	/// </summary>
	public virtual bool NotifyWhenOffscreen { get { return false; } }

	void Awake()
	{
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}

	protected void Used()
	{
		m_useCount++;
	}

	public void Trigger()
	{
		Trigger(0);
	}

	public void Trigger(int param)
	{
		// Only an Interactable can be played; other interactions ignore the trigger.
		Interactable interactable = this as Interactable;
		if (interactable != null)
		{
			interactable.InteractablePlay(param, 0);
		}
	}

	void LateUpdate()
	{
		// Tested by bounds, not by visibility messages: a renderer switched off in OffScreen is never visible again.
		if (!NotifyWhenOffscreen)
			return;
		Renderer r = GetComponent<Renderer>();
		if (r == null || Camera.main == null)
			return;
		bool onScreen = GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(Camera.main), r.bounds);
		if (onScreen == m_onScreen)
			return;
		m_onScreen = onScreen;
		if (onScreen) OnScreen();
		else OffScreen();
	}

	// Shows or hides this object's tree: every renderer and collider in it (launch icons, hidden objects).
	protected void SetShown(bool shown)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) r.enabled = shown;
		foreach (Collider c in GetComponentsInChildren<Collider>(true)) c.enabled = shown;
	}

	public virtual void OnScreen()
	{
		if (m_enableDebugLog) Debug.Log(Helper.GetDebugFrame() + "OnScreen -> " + name + " / " + m_name, this);
	}

	public virtual void OffScreen()
	{
		if (m_enableDebugLog) Debug.Log(Helper.GetDebugFrame() + "OffScreen -> " + name + " / " + m_name, this);
	}
}
