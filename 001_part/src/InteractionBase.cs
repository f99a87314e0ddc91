using UnityEngine;

public abstract class InteractionBase : MonoBehaviour
{
	public string m_name = string.Empty;
	public bool m_enableDebugLog = false;
	public InteractableTarget[] m_linkedReceiverList;
	public Interactable[] m_OnlyWhenReady;

	public virtual bool NotifyWhenOffscreen { get { return false; } }

	void Awake() { OnAwake(); }
	protected virtual void OnAwake() { }
	protected void Used() { }
	public void Trigger() { Trigger(0); }
	public void Trigger(int param) { }
	public virtual void OnScreen() { }
	public virtual void OffScreen() { }
}
