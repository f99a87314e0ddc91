using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public static void ShowStageTutorial() { }
	public static void ShowMiniGameTutorial(Texture2D picture, string stringID) { }
	public static bool HideTutorial() { return false; }
	public static void ShowTutorial() { }
	public static void UserCancelledTutorial() { }
	public static void UserInputCameraScrolled(float amount) { }
	public static void UserInputPinched(float amount) { }
	public static void UserInputInteractorTriggered() { }
	public static bool IsMiniGameTutorialPassed() { return false; }
}
