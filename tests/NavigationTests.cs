using UnityEngine;
using Xunit;

// Stage navigation through the example's scenes: enter the stage, back to the menu, the overview.
public class NavigationTests
{
	private static readonly Vector3 s_menuPathEnd = new Vector3(3f, 1f, -3f);   // menu's "Burghof" path, last node
	private static readonly Vector3 s_stageTop = new Vector3(0f, 6f, -30f);     // stage's "Menu" path, first node
	private static readonly Vector3 s_stageView = new Vector3(0f, 0f, -10f);    // stage's "Menu" path, last node
	private static readonly Vector3 s_flagHome = new Vector3(-5f, 2f, 0f);      // the menu's idle animated flag

	private static GameManager Gm { get { return GameManager.GetInstance; } }
	private static Vector3 Cam { get { return Camera.main.transform.position; } }

	private static void Send(string objectName, string method) { Program.Run(new[] { "send", objectName, method }); }

	private static void Near(Vector3 expected, Vector3 actual, float tolerance)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, expected + " expected, was " + actual);
	}

	private static void StepUntil(System.Func<bool> done)
	{
		for (int i = 0; i < 600 && !done(); i++) Engine.Step();
	}

	// Boots (tutorial passed if asked, so the minigames are unlocked), enters the stage and drags
	// the camera off the path's end.
	private static void InStage(bool tutorialPassed)
	{
		TestGame.Fresh();
		if (tutorialPassed) PlayerPrefs.SetInt("tutorialPassed", 1);
		Engine.LoadScene(0);
		Engine.RunSeconds(10f);
		Send("Menu", "GotoStage");
		Engine.RunSeconds(9f);
		Assert.Equal(GameManager.GameStates.Stage, Gm.GameState);
		Program.Run(new[] { "drag", "500", "400", "300", "300" });
		Engine.RunSeconds(1f);
	}

	[Fact]
	public void EnterStageAlongThePathsUnderTheTransition()
	{
		TestGame.Boot();
		GameObject menu = Engine.FindGameObject("Menu"), visual = Engine.FindGameObject("Visual");
		Transition transition = TestGame.Find<Transition>("Transition");
		int flashes = TestGame.Count("sprite animation Flash");
		Transform flag = Engine.FindGameObject("Flag").transform;
		Assert.True(Vector3.Distance(s_flagHome, flag.localPosition) > 0.001f);
		Send("Menu", "GotoStage");
		Engine.RunSeconds(1f);
		Send("Menu", "GotoStage");   // refused while the first runs
		Assert.True(visual.activeSelf);
		Assert.Equal(0.5f, visual.GetComponent<Renderer>().material.color.a, 1);   // halfway into its 2 s fade

		StepUntil(() => !menu.activeSelf);
		Assert.True(menu != null);   // off, kept
		Assert.Null(transition.transform.parent);
		Assert.True(visual.activeSelf);
		Near(s_menuPathEnd, Cam, 0.01f);
		Near(s_flagHome, flag.localPosition, 0.0001f);

		bool fromTop = false;
		StepUntil(() => { fromTop |= Vector3.Distance(Cam, s_stageTop) < 0.1f; return Gm.GameState == GameManager.GameStates.Stage; });
		Assert.True(fromTop);
		Near(s_stageView, Cam, 0.01f);
		// two aux bundles: the transition showed the preload at one half
		Assert.Equal(0.5f, transition.GetComponent<Animation>()["TransitionEnter"].normalizedTime);
		Assert.False(visual.activeSelf);
		Assert.Equal("Burghof", Gm.GetCurrentStage.name);
		Assert.True(InputManager.GetInstance().m_inputEnabled);
		Assert.True(Camera.main.GetComponent<CameraScrolling>().enabled);
		Assert.True(TestGame.Find<MeshRenderer>("Tutorial").enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("StageVisited_Burghof"));
		// one start sound and one load: the second press was refused
		Assert.Equal(1, TestGame.Count("'stage_start'"));
		Assert.Equal(2, TestGame.Count("one-shot 'camera'"));
		Assert.Equal(1, TestGame.Count("Stage registered: Burghof"));
		Assert.Equal(flashes, TestGame.Count("sprite animation Flash"));
	}

	[Fact]
	public void BackToTheMenuRestoresTheMenuCamera()
	{
		InStage(false);
		GameObject menu = Engine.FindGameObject("Menu"), visual = Engine.FindGameObject("Visual");
		Vector3 start = Cam;
		Send("Burghof", "OnBackButton");
		Engine.Step();
		Near(start, Cam, 0.1f);   // the move starts where the camera is
		Assert.True(visual.activeSelf);

		bool top = false;
		StepUntil(() => { top |= Vector3.Distance(Cam, s_stageTop) < 0.1f; return menu.activeSelf; });
		Assert.True(top);
		Near(s_menuPathEnd, Cam, 0.01f);   // where it left the menu
		Assert.Null(Engine.FindGameObject("Burghof"));
		Assert.True(TestGame.Logged("asset bundle unloaded: BurghofDeko_"));

		Engine.RunSeconds(8f);
		Assert.Equal(GameManager.GameStates.Menu, Gm.GameState);
		Assert.IsType<StageMap>(Gm.GetCurrentStage);
		Assert.True(InputManager.GetInstance().m_inputEnabled);
		Near(new Vector3(0f, 0f, -10f), Cam, 0.01f);   // back along the menu's path to its start
		Program.Run(new[] { "drag", "500", "300", "700", "300" });
		Engine.RunSeconds(1f);
		Near(new Vector3(0f, 0f, -10f), Cam, 0.01f);   // the path holds the camera; a drag does not scroll it
		Assert.False(visual.activeSelf);
		Assert.Equal(menu.transform, TestGame.Find<Transition>("Transition").transform.parent);
		Assert.True(Vector3.Distance(s_flagHome, Engine.FindGameObject("Flag").transform.localPosition) > 0.001f);
	}

	[Fact]
	public void AStageThatFailsToLoadLeavesTheMenuAsItWas()
	{
		TestGame.Boot();
		Object.FindObjectOfType<StageTarget>().m_stageName = "Nowhere";   // no such scene
		foreach (iTweenPath path in Object.FindObjectsOfType<iTweenPath>())
			path.pathName = path.pathName.Replace("Burghof", "Nowhere");
		Send("Menu", "GotoStage");
		Engine.RunSeconds(15f);
		Assert.True(TestGame.Logged("Stage load failed: error"));
		Assert.Equal(GameManager.GameStates.Menu, Gm.GameState);
		Assert.True(InputManager.GetInstance().m_inputEnabled);
		Near(new Vector3(0f, 0f, -10f), Cam, 0.01f);
		Assert.False(Engine.FindGameObject("Visual").activeSelf);
	}

	[Fact]
	public void OverviewAndBackToTheTappedPoint()
	{
		InStage(true);
		Assert.True(MiniGameManager.Enabled);
		GameObject deko = Engine.FindGameObject("BurghofDeko_" + GameManager.AssetBundleQualityLevel);
		BoxCollider area = TestGame.Find<BoxCollider>("OverviewArea");
		Transform bookmark = Engine.FindGameObject("BookMarkGUI").transform;
		Vector3 start = Cam;
		Send("Burghof", "OnOverviewButton");
		Engine.Step();
		Near(start, Cam, 0.1f);   // the move starts where the camera is
		Engine.RunSeconds(1f);
		Near(new Vector3(9f, 3.5f, 0f), bookmark.localPosition, 0.001f);   // slid out while moving
		Engine.RunSeconds(2f);
		Assert.Equal(GameManager.GameStates.Overview, Gm.GameState);
		Near(new Vector3(5f, 3.5f, 0f), bookmark.localPosition, 0.001f);   // and back in the overview
		Assert.Equal(0f, SoundManager.GlobalAudioVolume);
		Assert.False(deko.activeSelf);
		Assert.True(area.enabled);
		Assert.False(MiniGameManager.Enabled);

		RaycastHit hit;
		Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(560f, 320f, 0f)), out hit, 10000f, 1 << 8));
		Vector3 overview = Cam;
		Program.Run(new[] { "click", "560", "320" });
		Engine.Step();
		Near(overview, Cam, 0.1f);
		Engine.RunSeconds(4f);
		Assert.Equal(GameManager.GameStates.Stage, Gm.GameState);
		Near(new Vector3(hit.point.x, hit.point.y, -10f), Cam, 0.05f);
		Assert.Equal(1f, SoundManager.GlobalAudioVolume);
		Assert.True(deko.activeSelf);
		Assert.False(area.enabled);
		Assert.True(MiniGameManager.Enabled);

		// the overview button comes back too
		Send("Burghof", "OnOverviewButton");
		Engine.RunSeconds(3f);
		Send("Burghof", "OnOverviewButton");
		Engine.RunSeconds(4f);
		Assert.Equal(GameManager.GameStates.Stage, Gm.GameState);

		// the back button in the overview goes straight up to the path's top, not down the path
		Send("Burghof", "OnOverviewButton");
		Engine.RunSeconds(3f);
		GameObject menu = Engine.FindGameObject("Menu");
		float closest = Cam.z;
		Send("Burghof", "OnBackButton");
		StepUntil(() => { if (!menu.activeSelf) closest = Mathf.Max(closest, Cam.z); return menu.activeSelf; });
		Assert.True(closest < -28f, "camera came down to z " + closest);
		Engine.RunSeconds(6f);
		Assert.Equal(GameManager.GameStates.Menu, Gm.GameState);
	}

	[Fact]
	public void BackButtonRefusedWhileInputIsOffTheGuiIsHiddenOrASliderMoves()
	{
		InStage(false);
		StageIngame stage = (StageIngame)Gm.GetCurrentStage;
		GUISlider bookmark = TestGame.Find<GUISlider>("BookMarkGUI");
		InputManager.GetInstance().DisableInput();
		stage.OnBackButton();
		InputManager.GetInstance().EnableInput(true, true);

		bookmark.OnArrowButton();
		Engine.RunSeconds(0.5f);
		stage.OnBackButton();

		bookmark.OnArrowButton();
		Assert.True(bookmark.IsTransitionActive);
		stage.OnBackButton();
		Engine.RunSeconds(3.5f);
		Assert.Equal(GameManager.GameStates.Stage, Gm.GameState);
		Assert.Equal(0, TestGame.Count("'click_ingame'"));

		stage.OnBackButton();
		Engine.RunSeconds(3.5f);
		Assert.Equal(GameManager.GameStates.Transition, Gm.GameState);
	}
}
