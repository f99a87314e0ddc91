/*
 * Drives the stage through the command program and the host's mouse, touch and key input, then
 * checks what players see. The tests cover clickable objects triggering their receivers, camera
 * scrolling with inertia and rubber borders, and tap versus drag. They also cover pinch-zoom
 * limits, GUI areas blocking input, the quit dialog, the bookmark toggle, the tutorial, and two
 * small click helpers. InStage boots the scene, waits, sends GotoStage and waits again, so each
 * test begins in the stage. Screen points are pixels, with y counted from the bottom as in Unity.
 */
using UnityEngine;
using Xunit;

// The player's taps, drags, pinches and keys in the stage, from the start.
public class InputTests
{
	/// <summary>
	/// android is set before the scene loads, for the tests that send touches.
	/// </summary>
	private static void InStage(bool android = false)
	{
		TestGame.Fresh();
		if (android) Host.Platform = RuntimePlatform.Android;
		Engine.LoadScene(0);
		Engine.RunSeconds(10f);
		Cmd("send Menu GotoStage");
		Engine.RunSeconds(12f);
	}

	private static void Cmd(string line) { Program.Run(line.Split(' ')); }

	/// <summary>
	/// Each call is one frame of pressing, moving or releasing.
	/// </summary>
	private static void Mouse(float x, float y, bool down) { Host.SetMouse(x, y, down); Engine.Step(); }

	/// <summary>
	/// Builds a 2x2 box whose click triggers its own StageProp, named so that its log line can be
	/// found.
	/// </summary>
	private static GameObject Clickable(string name, Vector3 position)
	{
		GameObject go = Scenes.Box(name, null, position, new Vector3(2f, 2f, 1f));
		StageProp prop = go.AddComponent<StageProp>();
		prop.m_name = name;
		go.AddComponent<InteractorClickableObject>().m_receiverList = new[] { new InteractableTarget { m_receiver = prop } };
		return go;
	}

	[Fact]
	public void TapOnTheWellTriggersItsReceiversByFlagsDelayAndParameter()
	{
		InStage();
		StageProp prop = TestGame.Find<StageProp>("Well");
		// The first target waits 0.5 s and passes 7; the second has m_Start2Start off, and the
		// count of 1 below shows the tap does not play it.
		TestGame.Find<InteractorClickableObject>("Well").m_receiverList = new[]
		{
			new InteractableTarget { m_receiver = prop, m_parameter = 7, m_delay = 0.5f },
			new InteractableTarget { m_receiver = prop, m_parameter = 9, m_Start2Start = false }
		};
		Cmd("click 711 317");
		// At 0.4 s the delayed target has not fired; by 0.6 s it has fired, once.
		Engine.RunSeconds(0.4f);
		Assert.False(TestGame.Logged("StageProp Well played"));
		Engine.RunSeconds(0.2f);
		Assert.True(TestGame.Logged("StageProp Well played with parameter 7"));
		Assert.Equal(1, TestGame.Count("StageProp Well played"));
	}

	[Fact]
	public void ReleaseOnAnotherObjectTriggersNeither()
	{
		InStage();
		Vector3 other = Camera.main.WorldToScreenPoint(Clickable("Other", new Vector3(-2f, -2f, 0f)).transform.position);
		Engine.Step();
		// Each press ends on the other object, so neither one is clicked.
		Mouse(711f, 317f, true);
		Mouse(other.x, other.y, false);
		Mouse(other.x, other.y, true);
		Mouse(711f, 317f, false);
		Engine.RunSeconds(0.5f);
		Assert.False(TestGame.Logged("played"));
		// A full click on the other box alone still triggers it.
		Host.Click(other.x, other.y);
		Assert.True(TestGame.Logged("StageProp Other played"));
	}

	[Fact]
	public void DragScrollsTheCameraWithInertiaAndRubberBorders()
	{
		InStage();
		Transform cam = Camera.main.transform;
		Assert.Null(GameObject.Find("RubberBorderGradient_Left"));
		// A 200-pixel drag to the left moves the camera right past 3.5; it keeps moving a frame
		// after release and then settles at 6.
		Cmd("drag 600 400 400 400");
		float released = cam.position.x;
		Assert.True(released > 3.5f);
		Engine.Step();
		Assert.True(cam.position.x > released);
		Engine.RunSeconds(2f);
		Assert.Equal(6f, cam.position.x, 3);
		Assert.Null(GameObject.Find("RubberBorderGradient_Right"));
		// Dragging further left past that point shows only the right border gradient, and it
		// stretches more as the overshoot grows.
		for (int x = 900; x >= 500; x -= 50) Mouse(x, 400f, true);
		Transform right = GameObject.Find("RubberBorderGradient_Right").transform;
		float stretch = right.localScale.y;
		for (int x = 450; x >= 100; x -= 50) Mouse(x, 400f, true);
		Assert.True(cam.position.x > 7f && right.localScale.y > stretch);
		Assert.Null(GameObject.Find("RubberBorderGradient_Left"));
		// On release the camera springs back to 6 and the gradient is removed.
		Mouse(100f, 400f, false);
		Engine.RunSeconds(1f);
		Assert.Null(GameObject.Find("RubberBorderGradient_Right"));
		Assert.Equal(6f, cam.position.x, 3);
	}

	[Fact]
	public void EqualOvershootAtLeftAndRightShowsBothBordersAlike()
	{
		InStage();
		RubberBorderVisualizer borders = Camera.main.GetComponent<RubberBorderVisualizer>();
		for (int i = 0; i < 60; i++)
		{
			// The same overshoot on both sides for 60 frames must leave both gradients at the same
			// scale, to four digits.
			borders.UpdateBorder(0.5f, 0.5f, 0f, 0f);
			Engine.Step();
		}
		Transform left = GameObject.Find("RubberBorderGradient_Left").transform;
		Assert.Equal(GameObject.Find("RubberBorderGradient_Right").transform.localScale.y, left.localScale.y, 4);
	}

	[Fact]
	public void MoveUnderTheMinimumDragIsATap()
	{
		InStage();
		// A 7-pixel move is a tap: it shows click feedback and does not scroll. A 20-pixel move
		// scrolls the camera left and shows no feedback.
		Cmd("drag 300 300 307 300");
		Assert.NotNull(GameObject.Find("ClickFeedback"));
		Assert.Equal(0f, Camera.main.transform.position.x);
		Engine.RunSeconds(1f);
		Cmd("drag 300 300 320 300");
		Assert.Null(GameObject.Find("ClickFeedback"));
		Assert.True(Camera.main.transform.position.x < 0f);
	}

	[Fact]
	public void PinchZoomsWithinTheLimits()
	{
		InStage(true);
		CameraScrolling scrolling = Camera.main.GetComponent<CameraScrolling>();
		// The pinch offset is added to the camera's resting z of -10, and it stays between 1 and
		// 5.
		Cmd("touch 400 400 600 400 300 400 700 400");
		float zoomed = scrolling.GetPinchOffset();
		Assert.True(zoomed > 1f && zoomed < 5f);
		Assert.Equal(-10f + zoomed, Camera.main.transform.position.z, 3);
		// Pinching inward twice stops the offset at -5.
		Cmd("touch 200 400 800 400 500 400 520 400");
		Cmd("touch 200 400 800 400 500 400 520 400");
		Assert.Equal(-5f, scrolling.GetPinchOffset());
	}

	[Fact]
	public void GuiBlocksInteractorsAndClickFeedback()
	{
		InStage();
		// the Well under the bookmark slider's GUI collider
		GameObject.Find("Well").transform.position = Camera.main.ScreenToWorldPoint(new Vector3(896f, 650f, 10f));
		Cmd("click 896 650");
		// Neither this click nor the one on the Well plays the Well or leaves feedback; only the
		// click at 300,300 does.
		Cmd("click 750 750");
		Engine.Step();
		Assert.False(TestGame.Logged("StageProp Well played"));
		Assert.Null(GameObject.Find("ClickFeedback"));
		Cmd("click 300 300");
		Assert.NotNull(GameObject.Find("ClickFeedback"));
	}

	[Fact]
	public void PressOnAGuiColliderStartsNoDrag()
	{
		InStage();
		// The drag starts on the GUI collider, so the camera stays at 0.
		Cmd("drag 896 650 400 650");
		Assert.Equal(0f, Camera.main.transform.position.x);
	}

	[Fact]
	public void EscapeOpensAndClosesTheQuitDialog()
	{
		InStage();
		Transform quit = GameObject.Find("QuitAppGUI").transform;
		Renderer tutorial = GameObject.Find("Tutorial").GetComponent<Renderer>();
		// Escape shows the quit dialog and hides the tutorial, and the Well cannot be clicked
		// until a second Escape closes the dialog.
		Cmd("key Escape");
		Assert.True(QuitAppGUI.IsVisible && quit.GetChild(0).gameObject.activeSelf && quit.GetChild(2).gameObject.activeSelf);
		Assert.False(tutorial.enabled);
		Cmd("click 711 317");
		Assert.False(TestGame.Logged("StageProp Well played"));
		Cmd("key Escape");
		Assert.False(QuitAppGUI.IsVisible || quit.GetChild(0).gameObject.activeSelf);
		Assert.True(tutorial.enabled);
		Cmd("click 711 317");
		Assert.True(TestGame.Logged("StageProp Well played"));
		Cmd("key Escape");
		// Cancel hides the dialog; QuitApp requests the quit, which is checked after 0.5 s.
		Cmd("send QuitAppGUI CancelQuitDialog");
		Assert.False(QuitAppGUI.IsVisible);
		Cmd("send QuitAppGUI QuitApp");
		Engine.RunSeconds(0.5f);
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void MenuKeyTogglesTheBookmarkAndTheGuiArea()
	{
		InStage();
		GUISlider bookmark = TestGame.Find<GUISlider>("BookMarkGUI");
		StageIngame stage = TestGame.Find<StageIngame>("Burghof");
		// Menu slides the bookmark out to x 1007.5 and narrows the first GUI area to 60; pressing
		// it again restores 1005 and 300.
		Cmd("key Menu");
		Engine.RunSeconds(0.5f);
		Assert.False(bookmark.m_isCurrentlyVisible);
		Assert.Equal(1007.5f, bookmark.transform.position.x, 3);
		Assert.Equal(60f, stage.m_GUIAreas[0].width);
		Cmd("key Menu");
		Engine.RunSeconds(0.5f);
		Assert.True(bookmark.m_isCurrentlyVisible);
		Assert.Equal(1005f, bookmark.transform.position.x, 3);
		Assert.Equal(300f, stage.m_GUIAreas[0].width);
	}

	[Fact]
	public void PlayersScrollPinchAndTapPassTheTutorialAndUnlockMiniGames()
	{
		InStage(true);
		Renderer icon = GameObject.Find("MiniGameClickableIcon").GetComponent<Renderer>();
		Cmd("click 711 317");
		// The tap, the long drag and the pinch each log one tutorial step, three in all. The
		// mini-game icon stays hidden until the tap at world point 3,-1,0 passes the tutorial.
		Assert.Equal(1, TestGame.Count("Tutorial: "));
		Cmd("drag 900 400 100 400");
		Engine.RunSeconds(2f);
		Cmd("touch 400 400 600 400 300 400 700 400");
		Assert.Equal(3, TestGame.Count("Tutorial: "));
		Assert.False(icon.enabled);
		Vector3 well = Camera.main.WorldToScreenPoint(new Vector3(3f, -1f, 0f));
		Host.Click(well.x, well.y);
		Assert.True(TestGame.Logged("Tutorial passed"));
		Assert.True(TutorialManager.IsMiniGameTutorialPassed());
		Assert.True(icon.enabled);
	}

	[Fact]
	public void SimpleClickDetectorSendsOnlyWhenItsColliderIsHitFirst()
	{
		InStage();
		// The wall lies at z 2, so a click at the Well hits the Well first and nothing is sent; at
		// 850 only the wall is hit.
		GameObject wall = Scenes.Box("Wall", null, new Vector3(3f, -1f, 2f), new Vector3(8f, 8f, 1f));
		SimpleClickDetector detector = wall.AddComponent<SimpleClickDetector>();
		detector.target = wall;
		detector.param = "hit";
		ClickProbe probe = wall.AddComponent<ClickProbe>();
		Engine.Step();
		Cmd("click 711 317");
		Assert.Null(probe.m_got);
		Cmd("click 850 317");
		Assert.Equal("hit", probe.m_got);
	}

	[Fact]
	public void TestCamScreenPosLogsTheClickedWorldPoint()
	{
		InStage();
		Scenes.Obj("CamProbe", null).AddComponent<TestCamScreenPos>().m_cam = Camera.main;
		Engine.Step();
		// With the camera at rest in the stage, the screen point 512,384 logs world point 0,0.
		Cmd("click 512 384");
		Assert.True(TestGame.Logged("Clicked wp: 0, 0"));
	}
}

/// <summary>
/// Receives the ClickMessage that SimpleClickDetector sends and keeps its parameter.
/// </summary>
public class ClickProbe : MonoBehaviour
{
	[System.NonSerialized]
	public string m_got;

	void ClickMessage(string param) { m_got = param; }
}
