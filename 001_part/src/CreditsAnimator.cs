using UnityEngine;

public class CreditsAnimator : MonoBehaviour
{
	public void StartCredits() { }
}
