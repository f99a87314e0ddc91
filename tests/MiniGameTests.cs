/*
 * Drives the stage's minigames through the engine host and checks logs, prefs and scene objects.
 * Each stage test boots a fresh game, writes or reuses a prefs file, loads scene 0 on Android and
 * sends the menu to the stage, then taps, clicks and runs seconds of game time. InStage has to
 * come first in those tests, because Launch, Tap and the icon checks depend on the stage camera
 * and the objects it sets up. The other tests start from TestGame.Fresh and build bare objects
 * with Prop and Cse. Said drains Engine.Lines, so each call sees only the log lines written since
 * the previous call.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Minigames, cutscenes and interactables, from the start in the stage with minigames unlocked.
public class MiniGameTests
{
	/// <summary>
	/// World point tapped to reach the minigame icon; Tap projects it through the main camera as it
	/// is at that moment, so the screen point depends on where the camera stands.
	/// </summary>
	private static readonly Vector3 s_icon = new Vector3(-3f, 1f, 0f);

	// On Android the speech bubble waits for a touch; no prefs file given: a new one, tutorial passed.
	private static void InStage(string prefs = null)
	{
		TestGame.Fresh();
		if (prefs != null) Engine.PlayerPrefsPath = prefs;
		else
		{
			// CreateDirectory does nothing if the folder already exists, and WriteAllText replaces
			// any earlier file, so every default run starts from the single tutorialPassed entry.
			Directory.CreateDirectory(Path.GetDirectoryName(Engine.PlayerPrefsPath));
			File.WriteAllText(Engine.PlayerPrefsPath, "i\ttutorialPassed\t1\n");
		}
		// The platform is set before the scene loads, so the whole run, the intro bubble included,
		// behaves as on Android.
		Host.Platform = RuntimePlatform.Android;
		Engine.LoadScene(0);
		// The 10 s wait covers the boot and the 12 s wait covers the move into the stage, so taps
		// only come once the stage camera has settled.
		Engine.RunSeconds(10f);
		Cmd("send Menu GotoStage");
		Engine.RunSeconds(12f);
	}

	/// <summary>
	/// Splits on single spaces, so each word becomes one argument: "click 500 400" gives click, 500
	/// and 400, and no argument can contain a space.
	/// </summary>
	private static void Cmd(string line) { Program.Run(line.Split(' ')); }

	/// <summary>
	/// Converts the world point to screen pixels with the current main camera and clicks there; the
	/// depth of the screen point is dropped.
	/// </summary>
	private static void Tap(Vector3 world) { Vector3 s = Camera.main.WorldToScreenPoint(world); Host.Click(s.x, s.y); }

	// Taps the icon and plays the intro, touching the speech bubble away.
	private static HiddenObjectsGame Launch()
	{
		// After three seconds the intro reaches its bubble, the click dismisses it, and after
		// another three seconds input is back; these are the waits the intro test checks.
		Tap(s_icon);
		Engine.RunSeconds(3f);
		Cmd("click 500 400");
		Engine.RunSeconds(3f);
		// Casting null gives null, so a launch that started no game shows up later as a null game
		// rather than here; a running game of another type would throw.
		return (HiddenObjectsGame)MiniGameManager.CurrentGame;
	}

	/// <summary>
	/// The ClickArea collider's enabled flag stands for whether the launcher icon can be tapped.
	/// </summary>
	private static bool IconShown() { return TestGame.Find<BoxCollider>("ClickArea").enabled; }
	private static bool InputOn() { return InputManager.GetInstance().m_inputEnabled; }

	// the Log lines since the last call
	private static string Said()
	{
		// Keeps only lines containing "Log: ", cuts each after its first "Log: " (five characters)
		// and joins them with |. For example, "x Log: A play 9" and "y Log: B reset" give "A play
		// 9|B reset", and no matches give an empty string.
		string said = string.Join("|", Engine.Lines.FindAll(l => l.Contains("Log: ")).ConvertAll(l => l.Substring(l.IndexOf("Log: ") + 5)));
		Engine.Lines.Clear();
		return said;
	}

	/// <summary>
	/// The first off press comes while the bookmark slider moves and must leave the icon shown; one
	/// second later the second press hides it, and the off state is read back after a restart.
	/// </summary>
	[Fact]
	public void OffHidesLaunchersKeptAcrossRunsOnShowsThemNotWhileASliderMoves()
	{
		InStage();
		Assert.True(IconShown());
		TestGame.Find<GUISlider>("BookMarkGUI").OnArrowButton();
		Cmd("send MiniGameManager OnMiniGameOffButton");
		Assert.True(IconShown());
		Engine.RunSeconds(1f);
		Cmd("send MiniGameManager OnMiniGameOffButton");
		Assert.False(IconShown());
		// The app quits before the reload so the second InStage starts from the prefs file as the
		// first run left it.
		Application.Quit();

		// Passing the current path makes InStage skip rewriting the file, so the stored off choice
		// survives and the off switch shows instead of the on one.
		InStage(Engine.PlayerPrefsPath);
		Assert.False(IconShown());
		Assert.False(Engine.FindGameObject("MiniGamesOn").activeSelf);
		Assert.True(Engine.FindGameObject("MiniGamesOff").activeSelf);
		Cmd("send MiniGameManager OnMiniGameOnButton");
		Assert.True(IconShown());
	}

	/// <summary>
	/// The launch parameter is set before the tap and must reach MiniGame.s_launchParameter. One
	/// Step after the tap the game already sits under HiddenObjectsPlaceholder, and icon and input
	/// stay off through the intro until the bubble is clicked.
	/// </summary>
	[Fact]
	public void IconTapStartsTheGameWithItsParameterInputOffUntilTheIntroEnds()
	{
		InStage();
		TestGame.Find<InteractableMiniGameLauncher>("MiniGameClickableIcon").m_launchParameter = 3;
		Tap(s_icon);
		Engine.Step();
		MiniGame game = MiniGameManager.CurrentGame;
		Assert.Same(TestGame.Find<Transform>("HiddenObjectsPlaceholder"), game.transform.parent);
		Assert.Equal(3, MiniGame.s_launchParameter);
		Assert.True(TestGame.Logged("audio one-shot 'minigame_start'"));
		Assert.False(IconShown() || InputOn());
		Engine.RunSeconds(3f);
		Assert.False(InputOn());
		Cmd("click 500 400");
		Engine.RunSeconds(3f);
		Assert.True(InputOn());
	}

	/// <summary>
	/// Three slots for three hidden objects. The third tap wins at once, writing the unlock key,
	/// and a further TriggerEvent past the maximum is refused without a second win sound. Then, in
	/// order: at 0.6 s the slot animates, by 2.1 s the Chest plays with 1 while the game is still
	/// current, by 3.6 s the game is gone with icon and input back, and only by 5.1 s is its bundle
	/// unloaded.
	/// </summary>
	[Fact]
	public void FindingAllObjectsWinsPlaysTheWinCutsceneAndEndsTheGame()
	{
		InStage();
		HiddenObjectsGame game = Launch();
		Assert.True(TestGame.Logged("Tutorial: Find all the hidden things!"));
		GameObject[] slots = MiniGameManager.GUIGroup.m_iconSlots;
		Assert.Equal(3, slots.Length);
		Assert.Equal(new Vector3(0f, -4f, 0f), TestGame.Find<Transform>("MiniGameBanner").localPosition);
		new GameObject("Stray").AddComponent<InteractableMiniGameProgress>().InteractablePlay(0, 0);   // belongs to no game
		Assert.True(TestGame.Logged("Invalid MiniGameProgress triggered"));
		Tap(game.m_hiddenObjects[0].transform.position);
		Tap(game.m_hiddenObjects[1].transform.position);
		// After two finds the first two slots hold two children each and the third holds one, so
		// each found object adds a child to its slot.
		Assert.Equal(new[] { 2, 2, 1 }, new[] { slots[0].transform.childCount, slots[1].transform.childCount, slots[2].transform.childCount });
		Tap(game.m_hiddenObjects[2].transform.position);
		Assert.True(PlayerPrefs.HasKey("hog_burghof_unlockLevel"));
		game.TriggerEvent("hog_burghof", 0, 0); // past the maximum: no second win
		Assert.True(TestGame.Logged("Illegal progress parameter"));
		Assert.Equal(1, TestGame.Count("audio one-shot 'win'"));
		Engine.RunSeconds(0.6f);
		Assert.NotNull(slots[0].transform.GetChild(1).GetComponent<SimpleAnimations>());
		Engine.RunSeconds(1.5f);
		Assert.True(TestGame.Logged("StageProp Chest played with parameter 1"));
		Assert.Same(game, MiniGameManager.CurrentGame);
		Engine.RunSeconds(1.5f);
		Assert.True(MiniGameManager.CurrentGame == null && IconShown() && InputOn());
		Assert.False(TestGame.Logged("asset bundle unloaded: HiddenObjectsGame"));
		Engine.RunSeconds(1.5f);
		// game == null uses Unity's overloaded comparison, which is true once the object is
		// destroyed even though the reference is still held.
		Assert.True(TestGame.Logged("asset bundle unloaded: HiddenObjectsGame") && game == null);
	}

	/// <summary>
	/// Closing plays the Chest with 2 and drops the game with input back. Reopening 2 s later
	/// counts as retry 1, while reopening 11 s after the second close, more than ten seconds,
	/// starts again at 0.
	/// </summary>
	[Fact]
	public void CloseCancelsWithItsTriggerARestartWithinTenSecondsIsARetry()
	{
		InStage();
		Launch();
		Cmd("send MiniGameManager OnCloseButton");
		Assert.True(TestGame.Logged("StageProp Chest played with parameter 2"));
		Assert.True(MiniGameManager.CurrentGame == null && InputOn());
		Engine.RunSeconds(2f);
		Tap(s_icon);
		Engine.Step();
		Assert.Equal(1, MiniGameManager.CurrentGame.RetryCount);
		Engine.RunSeconds(6f);
		Cmd("send MiniGameManager OnCloseButton");
		Engine.RunSeconds(11f);
		Tap(s_icon);
		Engine.Step();
		Assert.Equal(0, MiniGameManager.CurrentGame.RetryCount);
	}

	/// <summary>
	/// 2.5 s after the tap the bookmark GUI has slid to its hidden place, the bottom film bar is
	/// scaled to 2 and the camera sits over the icon at z -8. The bubble text is there by 7.5 s and
	/// stays until the click; one second after the click, bubble and bar are off, and input returns
	/// two seconds after that.
	/// </summary>
	[Fact]
	public void IntroHidesGuiShowsBarsMovesCameraAndWaitsForATouchOnTheBubble()
	{
		InStage();
		Tap(s_icon);
		Engine.RunSeconds(2.5f);
		Assert.Equal(new Vector3(9f, 3.5f, 0f), TestGame.Find<Transform>("BookMarkGUI").localPosition);
		GameObject bar = GameObject.Find("FilmbarBottom");
		Assert.Equal("SimpleQuad", bar.GetComponent<MeshFilter>().sharedMesh.name);
		Assert.Equal(2f, bar.transform.localScale.y, 3);
		Assert.True(Vector3.Distance(new Vector3(-3f, 1f, -8f), Camera.main.transform.position) < 0.01f);
		GameObject bubble = GameObject.Find("MiniGameSpeechBubble");
		Engine.RunSeconds(5f);
		Assert.Equal("Hello! Welcome to my castle!", bubble.GetComponentInChildren<TextMesh>().text);
		Assert.True(bubble.activeSelf);
		Cmd("click 500 400");
		Engine.RunSeconds(1f);
		Assert.False(bubble.activeSelf || bar.activeSelf);
		Engine.RunSeconds(2f);
		Assert.True(InputOn());
	}

	/// <summary>
	/// Exposes GetCutsceneWinParameter and adds two methods that only log, so the cutscene test can
	/// read through Said when and in what order they ran.
	/// </summary>
	private class ProbeGame : HiddenObjectsGame
	{
		public int Next() { return GetCutsceneWinParameter(); }
		void OnCutsceneTriggerEvent() { Debug.Log("trigger event"); }
		void Done() { Debug.Log("done"); }
	}

	/// <summary>
	/// Creates a step asset and fills only its first bool and float; what they mean depends on the
	/// step type, such as the two CSE_Pause steps built with true, 0 and false, 1.
	/// </summary>
	private static T Cse<T>(bool bParam1, float fParam1) where T : CSE_Base
	{
		T step = ScriptableObject.CreateInstance<T>();
		step.m_bParam1 = bParam1;
		step.m_fParam1 = fParam1;
		return step;
	}

	/// <summary>
	/// StartCutscene(2) runs the interaction step at once, and the game's trigger event logs before
	/// the target plays with 4. The logged pause length of 2 matches the value passed to
	/// StartCutscene. The cutscene is still active at 3.4 s and has finished by 3.9 s, when the
	/// name given to Initialize is called and logs done.
	/// </summary>
	[Fact]
	public void CutsceneSendsTriggerEventTriggersTargetPausesAndNotifiesTheGame()
	{
		TestGame.Fresh();
		ProbeGame game = Prop<ProbeGame>("Probe");
		CSE_Interaction hit = Cse<CSE_Interaction>(true, 0f);
		hit.m_iaTarget = Prop<StageProp>("Target");
		hit.m_iParam = 4;
		Cutscene cutscene = game.GetComponent<Cutscene>();
		cutscene.m_cseArray = new CSE_Base[] { hit, Cse<CSE_Pause>(true, 0f), Cse<CSE_Pause>(false, 1f) };
		cutscene.Initialize(game, "Done");
		cutscene.StartCutscene(2f);
		Assert.Equal("trigger event|StageProp Target played with parameter 4", Said());
		Engine.RunSeconds(3.4f);
		Assert.True(cutscene.Active);
		Engine.RunSeconds(0.5f);
		Assert.Equal("dyn pause length: 2|done", Said());
		Assert.False(cutscene.Active);
	}

	/// <summary>
	/// Logs each play, stop, reset and update with its name before calling the base, so the
	/// linked-receiver test can read the order of calls. SetReady writes the m_isReady flag that
	/// the readiness gate in that test reads.
	/// </summary>
	private class Probe : Interactable
	{
		public void SetReady(bool ready) { m_isReady = ready; }
		public override void InteractablePlay(int p, int d) { Debug.Log(m_name + " play " + p); base.InteractablePlay(p, d); }
		public override void InteractableStop(int d) { Debug.Log(m_name + " stop"); base.InteractableStop(d); }
		public override void InteractableReset(int d) { Debug.Log(m_name + " reset"); base.InteractableReset(d); }
		public override void InteractableUpdate(int d) { Debug.Log(m_name + " update " + d); base.InteractableUpdate(d); }
	}

	/// <summary>
	/// Adds the component to a new object of that name; for InteractionBase types it also copies
	/// the name into m_name, so log lines such as "A play 9" carry it.
	/// </summary>
	private static T Prop<T>(string name) where T : Component
	{
		T p = new GameObject(name).AddComponent<T>();
		if (p is InteractionBase) (p as InteractionBase).m_name = name;
		return p;
	}

	/// <summary>
	/// A's play sends B its own parameter 5 and a reset, and after 1 s sends C a stop. Stopping A
	/// starts B again without stopping it, and resetting A resets B but not C. Once B waits on a
	/// gate that is not ready, A's play reaches no one. An update reaches the receiver one depth
	/// higher: 0 becomes 1.
	/// </summary>
	[Fact]
	public void PlayStopResetPassOnByFlagsDelaysAndReadinessUpdateToo()
	{
		TestGame.Fresh();
		Probe a = Prop<Probe>("A"), b = Prop<Probe>("B"), c = Prop<Probe>("C"), gate = Prop<Probe>("Gate");
		a.m_linkedReceiverList = new[]
		{
			new InteractableTarget { m_receiver = b, m_parameter = 5, m_Start2Reset = true, m_Stop2Start = true, m_Stop2Stop = false },
			new InteractableTarget { m_receiver = c, m_delay = 1f, m_Start2Start = false, m_Start2Stop = true, m_Reset2Reset = false }
		};
		a.Trigger(9);
		Assert.Equal("A play 9|B play 5|B reset", Said());
		Engine.RunSeconds(1.1f);
		Assert.Equal("C stop", Said());
		a.InteractableStop(0);
		a.InteractableReset(0);
		Engine.RunSeconds(1.1f);
		Assert.Equal("A stop|B play 5|A reset|B reset|C stop", Said());
		b.m_OnlyWhenReady = new Interactable[] { gate };
		gate.SetReady(false);
		// Trigger with no argument plays with parameter 0.
		a.Trigger();
		Assert.Equal("A play 0", Said());
		a.m_updateReceiver = new Interactable[] { b };
		a.InteractableUpdate(0);
		Assert.Equal("A update 0|B update 1", Said());
	}

	/// <summary>
	/// A and B link to each other with no delay. In the editor the chain stops at 21 StageProp
	/// lines and logs depth 20, and two probes that are each other's update receivers also stop at
	/// 21 update lines.
	/// </summary>
	[Fact]
	public void AnUndelayedLoopStopsAtTraceDepthTwenty()
	{
		TestGame.Fresh();
		Host.IsEditor = true;
		StageProp a = Prop<StageProp>("A"), b = Prop<StageProp>("B");
		a.m_linkedReceiverList = new[] { new InteractableTarget { m_receiver = b } };
		b.m_linkedReceiverList = new[] { new InteractableTarget { m_receiver = a } };
		a.Trigger();
		Assert.Equal(21, TestGame.Count("StageProp"));
		Assert.True(TestGame.Logged("TRACE DEPTH REACHED: 20"));
		Probe c = Prop<Probe>("C"), d = Prop<Probe>("D");   // update receivers of each other
		c.m_updateReceiver = new Interactable[] { d };
		d.m_updateReceiver = new Interactable[] { c };
		c.InteractableUpdate(0);
		Assert.Equal(21, TestGame.Count("update"));
	}

	/// <summary>
	/// Starting from a fresh store, the first call returns 6, the entry after index 0, then 7, then
	/// wraps to 5, then gives 6 again. The index saved under the ID plus "_winParamIndex" is then
	/// 1.
	/// </summary>
	[Fact]
	public void WinParametersAreTakenInTurnAfterTheStoredIndex()
	{
		TestGame.Fresh();
		ProbeGame game = Prop<ProbeGame>("Game");
		game.m_miniGameID = "g";
		game.m_cutsceneWin = game.GetComponent<Cutscene>();
		game.m_cutsceneWinParameters = new[] { 5, 6, 7 };
		Assert.Equal(new[] { 6, 7, 5, 6 }, new[] { game.Next(), game.Next(), game.Next(), game.Next() });
		Assert.Equal(1, PlayerPrefs.GetInt("g_winParamIndex"));
	}

	/// <summary>
	/// A copied ID is replaced by a new miniGame_ one, and adding the named game twice does not
	/// duplicate it. The list stays sorted ordinally with a_named first, survives export and reset,
	/// takes in scene games on update and drops destroyed ones.
	/// </summary>
	[Fact]
	public void EditorRegistryGivesUniqueIdsSortsAndRestoresAfterExport()
	{
		TestGame.Fresh();
		new GameObject("Manager").AddComponent<MiniGameManager>();
		MiniGame first = Prop<HiddenObjectsGame>("1"), second = Prop<HiddenObjectsGame>("2"), named = Prop<HiddenObjectsGame>("3");
		MiniGameManager.Editor_AddMiniGame(ref first);
		second.m_miniGameID = first.m_miniGameID;
		MiniGameManager.Editor_AddMiniGame(ref second);
		named.m_miniGameID = "a_named";
		MiniGameManager.Editor_AddMiniGame(ref named);
		MiniGameManager.Editor_AddMiniGame(ref named);
		Assert.StartsWith("miniGame_", second.m_miniGameID);
		Assert.NotEqual(first.m_miniGameID, second.m_miniGameID);
		List<MiniGame> games = MiniGameManager.Editor_GetMiniGames();
		Assert.Equal(3, games.Count);
		Assert.Same(named, games[0]);
		Assert.True(string.CompareOrdinal(games[1].m_miniGameID, games[2].m_miniGameID) < 0);
		MiniGameManager.Editor_SetExportData(new MiniGamePlaceholder[0]);
		Assert.True(TestGame.Logged("SetExportData: 0 MiniGame placeholder added!"));
		MiniGameManager.Editor_ResetAfterExport();
		Assert.Equal(3, MiniGameManager.Editor_GetMiniGames().Count);
		MiniGame unlisted = Prop<HiddenObjectsGame>("4");
		unlisted.m_miniGameID = "z";
		MiniGameManager.Editor_UpdateAllMiniGamesList();   // the scene's minigames, this one too
		Assert.Same(unlisted, MiniGameManager.Editor_GetMiniGames()[3]);
		// Object.Destroy only takes effect at the end of the frame, so a Step has to pass before
		// the count drops.
		Object.Destroy(first);   // deleted games leave the list
		Object.Destroy(second);
		Engine.Step();
		Assert.Equal(2, MiniGameManager.Editor_GetMiniGames().Count);
	}

	/// <summary>
	/// The first argument of SetProgress picks the slot by order of first appearance and the second
	/// picks the icon. (7,0) and (3,0) fill slots 0 and 1 with apple, then (7,1) turns slot 0 to
	/// key without adding a child. After the disable and enable, (3,1) lands in slot 0 again.
	/// </summary>
	[Fact]
	public void SequenceGuiFillsOneSlotPerPositionReusesItAndBannerRowsAreCentred()
	{
		InStage();
		SequenceGUI gui = new GameObject("Sequence").AddComponent<SequenceGUI>();
		gui.m_icons = new[] { Scenes.Tex("icon_apple"), Scenes.Tex("icon_key") };
		gui.SetProgress(7, 0);
		gui.SetProgress(3, 0);
		gui.SetProgress(7, 1);
		GameObject[] slots = MiniGameManager.GUIGroup.m_iconSlots;
		Assert.Equal(1, slots[0].transform.childCount);
		Assert.Equal("icon_key icon_apple", slots[0].GetComponentInChildren<Renderer>().material.mainTexture.name + " " + slots[1].GetComponentInChildren<Renderer>().material.mainTexture.name);
		gui.enabled = false;   // switched off and reused: it starts again from the first slot
		gui.enabled = true;
		gui.SetProgress(3, 1);
		Engine.Step();
		Assert.Equal("icon_key", slots[0].GetComponentInChildren<Renderer>().material.mainTexture.name);

		MiniGameManager.GUIGroup.CreateSlots(11);   // three rows of at most five, centred on the banner
		slots = MiniGameManager.GUIGroup.m_iconSlots;
		Assert.Equal(new[] { 1f, 0f }, new[] { slots[0].transform.localPosition.y, slots[1].transform.localPosition.y });
	}

	/// <summary>
	/// The bundle registered here has m_externalTriggeredSeletection off. With the stored next
	/// subgame at 1, finding every hidden object raises it to 2.
	/// </summary>
	[Fact]
	public void AGameThatKeepsItsOwnProgressGoesOnToTheNextSubGameAfterAWin()
	{
		InStage();
		Engine.RegisterBundle("HiddenObjectsGame", () =>
		{
			GameObject root = Scenes.BuildHiddenObjectsGame();
			root.GetComponent<HiddenObjectsGame>().m_externalTriggeredSeletection = false;
			return new UnityEngine.Object[] { root };
		});
		PlayerPrefs.SetInt("hog_burghof_nextSubgame", 1);
		HiddenObjectsGame game = Launch();
		foreach (InteractableMiniGameProgress hidden in game.m_hiddenObjects) Tap(hidden.transform.position);
		Assert.Equal(2, PlayerPrefs.GetInt("hog_burghof_nextSubgame"));
	}

	/// <summary>
	/// Runs the same step twice. Both times the bubble's lossy scale must equal the speaker's 2, 2,
	/// 1, so the second run does not scale it again.
	/// </summary>
	[Fact]
	public void SpeechBubbleStepsKeepTheBubbleAtTheTargetsScale()
	{
		InStage();
		Transform speaker = new GameObject("Speaker").transform;
		speaker.localScale = new Vector3(2f, 2f, 1f);
		CSE_SpeechBubble step = Cse<CSE_SpeechBubble>(true, 0f);
		step.m_trTarget = speaker;
		step.m_sParam = "speech_welcome";
		Vector3[] scales = new Vector3[2];
		for (int i = 0; i < 2; i++)
		{
			GameManager.GetInstance.StartCoroutine(step.Run());
			Engine.RunSeconds(1f);
			scales[i] = GameObject.Find("MiniGameSpeechBubble").transform.lossyScale;
			Cmd("click 500 400");
			Engine.RunSeconds(1f);
		}
		Assert.Equal(new Vector3(2f, 2f, 1f), scales[0]);
		Assert.Equal(scales[0], scales[1]);
	}

	/// <summary>
	/// hide sets m_bParam3 on top of a false step; it is followed by a plain false step and a true
	/// step, two seconds apart. Afterwards the bookmark is back at its first place, so the middle
	/// step must not take the GUI over from the true step.
	/// </summary>
	[Fact]
	public void AnInputStepThatHidesNothingLeavesTheHiddenGuiToTheEnableStep()
	{
		InStage();
		Transform bookmark = TestGame.Find<Transform>("BookMarkGUI");
		Vector3 shown = bookmark.localPosition;
		CSE_Input hide = Cse<CSE_Input>(false, 0f);
		hide.m_bParam3 = true;
		foreach (CSE_Input step in new[] { hide, Cse<CSE_Input>(false, 0f), Cse<CSE_Input>(true, 0f) })
		{
			GameManager.GetInstance.StartCoroutine(step.Run());
			Engine.RunSeconds(2f);
		}
		Assert.Equal(shown, bookmark.localPosition);
	}
}
