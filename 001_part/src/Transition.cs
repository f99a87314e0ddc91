using UnityEngine;
using System.Collections;

public class Transition : MonoBehaviour
{
	public float GetEnterAnimLength { get { return 0f; } }
	public float GetLeaveAnimLength { get { return 0f; } }

	public void PrepareEnterAnimation() { }
	public void PrepareLeaveAnimation() { }
	public void PlayLeaveAnimation() { }
	public void Unhide(float fadeTime) { }
	public void Hide(float fadeTime) { }
	public void SetProgress(float progress, bool updateAnimation) { }
	public void PreventRemoval() { }
	public void ParentToMenuGroup() { }
	public void Remove() { }
	public void StoreTransform() { }
	public void RestoreTransform() { }
}
