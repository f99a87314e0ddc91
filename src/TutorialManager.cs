using UnityEngine;

/// <summary>
/// Hints shown to the player. The stage tutorial (scroll, pinch, tap) is completed by the
/// player's own input; once passed it is stored and unlocks the minigames. A minigame shows its
/// task hint with a picture. A hidden hint is kept so ShowTutorial can bring it back.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	private enum HintKind
	{
		None,
		Stage,
		MiniGame
	}

	private const string c_passedKey = "tutorialPassed";
	private static readonly string[] s_stageHintKeys = { "tutorial_scroll", "tutorial_pinch", "tutorial_tap" };
	private const float c_scrollThreshold = 0.5f;
	private const float c_pinchThreshold = 0.1f;

	private static TutorialManager s_instance;
	private static TextMesh s_text;
	private static Renderer s_picture;

	private static HintKind s_kind = HintKind.None;
	private static bool s_visible;
	private static int s_stageStep;
	private static float s_inputSum;

	public static void ShowStageTutorial()
	{
		if (IsMiniGameTutorialPassed())
			return;
		Create();
		Show(HintKind.Stage, LocaStringProvider.GetLocalizedString(s_stageHintKeys[s_stageStep]), null);
	}

	public static void ShowMiniGameTutorial(Texture2D picture, string stringID)
	{
		Create();
		Show(HintKind.MiniGame, LocaStringProvider.GetLocalizedString(stringID), picture);
	}

	public static bool HideTutorial()
	{
		bool wasShowing = IsShowing(s_kind);
		s_visible = false;
		UpdateVisuals();
		return wasShowing;
	}

	public static void ShowTutorial()
	{
		if (s_kind == HintKind.None)
			return;
		s_visible = true;
		UpdateVisuals();
	}

	public static void UserCancelledTutorial()
	{
		s_visible = false;
		if (s_kind == HintKind.MiniGame)
			s_kind = HintKind.None;
		UpdateVisuals();
	}

	public static void UserInputCameraScrolled(float amount)
	{
		AddStageInput(0, Mathf.Abs(amount), c_scrollThreshold);
	}

	public static void UserInputPinched(float amount)
	{
		AddStageInput(1, Mathf.Abs(amount), c_pinchThreshold);
	}

	public static void UserInputInteractorTriggered()
	{
		AddStageInput(2, 1f, 1f);
	}

	public static bool IsMiniGameTutorialPassed()
	{
		return PlayerPrefs.GetInt(c_passedKey, 0) == 1;
	}

	// Progress counts only for the hint that is on screen.
	private static void AddStageInput(int step, float amount, float threshold)
	{
		if (s_stageStep != step || !IsShowing(HintKind.Stage))
			return;
		s_inputSum += amount;
		if (s_inputSum < threshold)
			return;

		s_inputSum = 0f;
		s_stageStep++;
		if (s_stageStep < s_stageHintKeys.Length)
		{
			ShowStageTutorial();
			return;
		}
		PlayerPrefs.SetInt(c_passedKey, 1);
		PlayerPrefs.Save();
		s_kind = HintKind.None;
		s_visible = false;
		UpdateVisuals();
		Debug.Log("Tutorial passed");
		MiniGameManager.UnlockMiniGames();
	}

	private static void Show(HintKind kind, string text, Texture2D picture)
	{
		s_kind = kind;
		s_visible = true;
		s_text.text = text;
		s_picture.material.mainTexture = picture;
		UpdateVisuals();
		Debug.Log("Tutorial: " + text);
	}

	// The stage hint is only on screen while the player is in the stage.
	private static bool IsShowing(HintKind kind)
	{
		if (s_kind != kind || kind == HintKind.None || !s_visible || s_instance == null)
			return false;
		return kind != HintKind.Stage || (GameManager.GetInstance != null && GameManager.GetInstance.GameState == GameManager.GameStates.Stage);
	}

	private static void UpdateVisuals()
	{
		if (s_instance == null)
			return;
		bool showing = IsShowing(s_kind);
		s_text.renderer.enabled = showing;
		s_picture.enabled = showing && s_kind == HintKind.MiniGame && s_picture.sharedMaterial.mainTexture != null;
	}

	private static void Create()
	{
		if (s_instance != null)
			return;
		// a new object means a new session: nothing is kept from an earlier one
		s_kind = HintKind.None;
		s_visible = false;
		s_stageStep = 0;
		s_inputSum = 0f;

		GameObject go = new GameObject("Tutorial");
		DontDestroyOnLoad(go);
		s_text = go.AddComponent<TextMesh>();
		go.AddComponent<MeshRenderer>();
		GameObject picture = new GameObject("Picture");
		picture.transform.parent = go.transform;
		s_picture = picture.AddComponent<MeshRenderer>();
		s_instance = go.AddComponent<TutorialManager>();
		UpdateVisuals();
	}

	void Update()
	{
		UpdateVisuals();
	}
}
