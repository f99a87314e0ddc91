/*
 * Input hooks for press, release and drag; by default each does nothing, and drag returns false.
 */
using UnityEngine;

public abstract class Interactor : MonoBehaviour
{
	public virtual void InputPressed() { }
	public virtual void InputReleased(bool onSameObject) { }
	public virtual bool InputDrag(float dX, float dY) { return false; }
}
