/*
 * Boots the example and checks the map's extras. These are the parent gate asking for a random
 * swipe, the promo banner and buy link that open stores only through it, and the book promo with
 * its look-inside pages and audiobook. They also include credits, the imprint, and the blocks that
 * refuse map actions for a time or while a dialog is open. Book-page sizing and the shaking promo
 * are tested last. The gate's hint is matched against the localized direction strings to learn the
 * asked way, so tests can answer right or wrong.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

// The map's extras, from the start through the example's scenes.
public class MapExtrasTests
{
	/// <summary>
	/// Left, right, up and down, in the same order as the names in AskedDirection, so indices 0 and
	/// 1 are opposites, and 2 and 3 likewise.
	/// </summary>
	private static readonly Vector2[] s_swipes = { new Vector2(-1f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(0f, -1f) };

	private static void Send(string obj, string method, string arg = null)
	{
		Program.Run(arg == null ? new[] { "send", obj, method } : new[] { "send", obj, method, arg });
	}

	// The direction (left, right, up, down) whose localized hint the gate shows, -1 for none.
	private static int AskedDirection()
	{
		string hint = TestGame.Find<TextMesh>("Hint").text;
		string[] names = { "left", "right", "up", "down" };
		// The first name whose localized hint equals the shown text gives the index.
		for (int i = 0; i < names.Length; i++)
			if (hint == LocaStringProvider.GetLocalizedString("childLock_" + names[i])) return i;
		return -1;
	}

	// A 600-pixel swipe, the asked way or the opposite one.
	private static void Swipe(bool asked)
	{
		// XOR with 1 turns 0 into 1, 1 into 0, 2 into 3 and 3 into 2, which is the opposite way.
		// The drag runs from 512,384 minus d to plus d, 600 pixels in all.
		Vector2 d = s_swipes[AskedDirection() ^ (asked ? 0 : 1)] * 300f;
		Host.Drag(512f - d.x, 384f - d.y, 512f + d.x, 384f + d.y);
	}

	private static bool Active(string name) { return Engine.FindGameObject(name).activeInHierarchy; }

	[Fact]
	public void ParentGateAsksARandomSwipeAndCallsBackOnce()
	{
		TestGame.Boot();
		ChildProtection gate = TestGame.Find<ChildProtection>("ChildProtection");
		List<bool> results = new List<bool>();
		// results.Add is the callback, so each answer is recorded in order.
		gate.ShowChildProtectDialog(results.Add);
		Assert.True(Active("Hint") && AskedDirection() >= 0);

		// A wrong swipe shakes the dialog and calls nothing back.
		Swipe(false);
		Assert.True(TestGame.Logged("animation play Shake on Dialog"));
		Assert.Empty(results);
		// The wrong swipe cleared the check; the new direction's check must be armed again.
		Swipe(true);
		Assert.Equal(new[] { true }, results);
		Assert.False(Active("Hint"));
		// Once answered, the gate is closed, so another right swipe adds no result.
		Swipe(true);
		Assert.Single(results);

		gate.ShowChildProtectDialog(results.Add);
		gate.ShowChildProtectDialog(r => results.Add(!r)); // ignored while open
		// The second Show was ignored, so Cancel reports false through the first callback only;
		// the negating one would have added true.
		gate.CancelChildProtectDialog();
		Assert.Equal(new[] { true, false }, results);
	}

	[Fact]
	public void PromoBannerOpensTheStoreOnlyThroughTheGate()
	{
		TestGame.Boot();
		// The banner opens the gate; cancelling it opens nothing, even a second later.
		Send("Menu", "UpdateBannerClicked");
		Assert.True(Active("Hint"));
		Send("ChildProtection", "CancelChildProtectDialog");
		Engine.RunSeconds(1f);
		Assert.False(TestGame.Logged("open URL"));

		Send("Menu", "UpdateBannerClicked");
		Swipe(true);
		Assert.Equal(1, TestGame.Count("Effect: open URL market://search?q=pub:Garroza+Digital+GmbH"));

		// The Amazon build (SetAppVersion's forward URL) opens the Amazon store instead.
		SetAppVersion.s_forwardUrl = SetAppVersion.ForwardURL.RV_Android_Amazon;
		// The wait lets the banner's block run out before it is clicked again.
		Engine.RunSeconds(1f);
		Send("Menu", "UpdateBannerClicked");
		Swipe(true);
		Assert.True(TestGame.Logged("Effect: open URL amzn://apps/android?s=Garroza+Digital+GmbH"));
	}

	[Fact]
	public void BookPromoOpensAboveThePathAndClosesBackOntoIt()
	{
		TestGame.Boot();
		Transform cam = Camera.main.transform;
		CanvasGroup group = TestGame.Find<CanvasGroup>("Canvas");
		UIManager ui = TestGame.Find<UIManager>("UIManager");
		Send("Menu", "OpenBookPromo");
		Engine.RunSeconds(1f);
		// Opening fades the canvas in, makes it block raycasts and input, and moves the camera to
		// y 36; closing reverses all three.
		Assert.Equal(1f, group.alpha);
		Assert.True(group.blocksRaycasts && ui.blockInput);
		Assert.True(Vector3.Distance(cam.position, new Vector3(0f, 36f, -10f)) < 0.01f);

		Send("BookPromoScreen", "CloseBookPromoScreen");
		Engine.RunSeconds(1f);
		Assert.Equal(0f, group.alpha);
		Assert.False(group.blocksRaycasts || ui.blockInput);
		Assert.True(Vector3.Distance(cam.position, new Vector3(0f, 0f, -10f)) < 0.01f);
		// StageMap was called back, so the promo opens again.
		Send("Menu", "OpenBookPromo");
		Engine.RunSeconds(1f);
		Assert.Equal(1f, group.alpha);
	}

	[Fact]
	public void LookInsideShowsTheBookFromItsFirstPageAndTheAudiobookFollowsThePage()
	{
		TestGame.Boot();
		Send("Menu", "OpenBookPromo");
		Engine.RunSeconds(1f);
		TestGame.Find<HorizontalScrollSnap>("LookInside").NextScreen();
		// The screen is moved before enabling, yet the heading reads Look inside, the first
		// screen's.
		Send("BookPromoScreen", "EnableLookInside", "1");
		Engine.Step();
		Assert.Equal("book1_page2", TestGame.Find<Image>("Page2").sprite.name);
		Assert.Equal("Look inside", TestGame.Find<Text>("LookInsideHeading").text);

		Send("LookInside", "NextScreen");
		Assert.Equal("Listen to the audiobook", TestGame.Find<Text>("LookInsideHeading").text);
		AudioSource music = TestGame.Find<AudioSource>("Music");
		Slider progress = TestGame.Find<Slider>("Progress");
		Send("Hoerbuch", "OnPlayButton");
		Engine.RunSeconds(3f);
		// Play stops the music; 3 s of the 30 s sample puts progress at 0.1.
		Assert.InRange(progress.value, 0.09f, 0.11f); // 3 s of the 30 s sample
		Assert.False(music.isPlaying);

		// Pause holds the progress and shows Play again.
		Send("Hoerbuch", "OnPauseButton");
		Engine.RunSeconds(1f);
		Assert.InRange(progress.value, 0.09f, 0.11f);
		Assert.True(Active("PlayButton") && !Active("PauseButton"));

		Send("Hoerbuch", "OnPlayButton");
		Engine.RunSeconds(1f);
		// One more second of play adds 1/30, to about 0.133.
		Assert.InRange(progress.value, 0.12f, 0.145f);
		Program.Run(new[] { "drag", "800", "384", "200", "384" }); // swipe to the next page
		Engine.RunSeconds(2f);
		// Leaving the audiobook page stops the sample, resets the progress and brings the music
		// back.
		Assert.Equal("Buy now", TestGame.Find<Text>("LookInsideHeading").text);
		Assert.True(TestGame.Logged("audio stop 'audiobook_sample'"));
		Assert.Equal(0f, progress.value);
		Assert.True(music.isPlaying && music.volume > 0.79f);

		Program.Run(new[] { "drag", "200", "384", "800", "384" }); // back to the audiobook page
		Engine.RunSeconds(2f);
		Send("Hoerbuch", "OnPlayButton");
		Engine.RunSeconds(31f);   // the 30 s sample plays to its end
		// Played to its end, the sample resets the progress and shows Play again.
		Assert.True(Active("PlayButton") && !Active("PauseButton"));
		Assert.Equal(0f, progress.value);
	}

	[Fact]
	public void BuyLinkGoesThroughTheGateAndCloseShutsAnOpenGateFirst()
	{
		TestGame.Boot();
		Send("Menu", "OpenBookPromo");
		Engine.RunSeconds(1f);
		Send("BookPromoScreen", "EnableLookInside", "0");
		Send("Hoerbuch", "BuyLinkClicked");
		// The buy link hides the look-inside and opens the gate; closing the screen shuts the gate
		// first and returns to the promo main menu, with input still blocked.
		Assert.True(Active("Hint") && !Active("LookInside"));
		Send("BookPromoScreen", "CloseBookPromoScreen");
		Assert.False(Active("Hint"));
		Assert.True(Active("PromoMainMenu") && TestGame.Find<UIManager>("UIManager").blockInput);
		Assert.False(TestGame.Logged("open URL"));

		Send("BookPromoScreen", "EnableLookInside", "0");
		Send("Hoerbuch", "BuyLinkClicked");
		Swipe(true);
		// Answered right, the link opens the audiobook's store page and leaves the main menu
		// showing.
		Assert.True(TestGame.Logged("Effect: open URL market://details?id=example.littlecastle.audiobook"));
		Assert.True(Active("PromoMainMenu"));
	}

	[Fact]
	public void CreditsScrollTheLocalizedTextWithABlackShadow()
	{
		TestGame.Boot();
		Send("Menu", "OpenCredits");
		Engine.RunSeconds(1f);
		Assert.True(Active("CreditsText"));
		TextMesh text = TestGame.Find<TextMesh>("Text");
		// The text joins the credits line and the title with a newline, and the shadow copies it
		// in black.
		Assert.Contains(LocaStringProvider.GetLocalizedString("credits_01") + "\n" + LocaStringProvider.GetLocalizedString("title"), text.text);
		Assert.StartsWith("Credits_", text.font.name);
		Assert.Equal(text.text, TestGame.Find<TextMesh>("Shadow").text);
		Assert.Equal(Color.black, TestGame.Find<MeshRenderer>("Shadow").material.color);
		Assert.NotEqual(Color.black, TestGame.Find<MeshRenderer>("Text").material.color);
		// The credits rise more than 4 units in 5 s and are gone by 35 s.
		float y = Engine.FindGameObject("CreditsText").transform.position.y;
		Engine.RunSeconds(5f);
		Assert.True(Engine.FindGameObject("CreditsText").transform.position.y > y + 4f);
		Engine.RunSeconds(30f);
		Assert.False(Active("CreditsText"));
	}

	[Fact]
	public void AMapWithoutAnImprintButtonStarts()
	{
		TestGame.Boot();
		// A second StageMap with nothing assigned starts without logging an exception.
		new GameObject("OtherMap").AddComponent<StageMap>();
		Engine.Step();
		Assert.False(TestGame.Logged("Exception"));
	}

	[Fact]
	public void ImprintOpensThePrivacyAddress()
	{
		TestGame.Boot();
		Send("Menu", "OpenImprint");
		Assert.True(TestGame.Logged("Effect: open URL http://assets.example/mobile/privacy.html"));
	}

	[Fact]
	public void MapActionsAreRefusedDuringTheBlockAndWhilePromoOrQuitDialogIsOpen()
	{
		TestGame.Boot();
		Send("Menu", "OpenCredits");
		Send("Menu", "UpdateBannerClicked"); // inside the credits' 1 s block
		Assert.False(Active("Hint"));
		// After 1.1 s the credits' block has run out, so the banner opens the gate.
		Engine.RunSeconds(1.1f);
		Send("Menu", "UpdateBannerClicked");
		Assert.True(Active("Hint"));
		Send("ChildProtection", "CancelChildProtectDialog");
		Send("Menu", "OpenCredits"); // inside the banner's 0.5 s block
		Assert.Equal(1, TestGame.Count("Credits started"));

		Engine.RunSeconds(1f);
		// While the promo is open, neither credits nor GotoStage runs.
		Send("Menu", "OpenBookPromo");
		Engine.RunSeconds(1f);
		Send("Menu", "OpenCredits");
		Send("Menu", "GotoStage");
		Assert.Equal(1, TestGame.Count("Credits started"));
		Send("BookPromoScreen", "CloseBookPromoScreen");

		// The same holds while the quit dialog is open, and the state stays Menu.
		Program.Run(new[] { "key", "Escape" });
		Assert.True(QuitAppGUI.IsVisible);
		Send("Menu", "OpenCredits");
		Engine.RunSeconds(1f);
		Assert.Equal(1, TestGame.Count("Credits started"));
		Assert.Equal(GameManager.GameStates.Menu, GameManager.GetInstance.GameState);
	}

	[Fact]
	public void MapTakesInputAgainAfterAStageTrip()
	{
		// The stage trip switches the map off inside GotoStage's 5 s block.
		TestGame.Boot();
		Send("Menu", "GotoStage");
		Engine.RunSeconds(12f);
		Send("Burghof", "OnBackButton");
		Engine.RunSeconds(12f);
		Assert.Equal(GameManager.GameStates.Menu, GameManager.GetInstance.GameState);
		// Back on the map, the credits open again, so the map takes input.
		Send("Menu", "OpenCredits");
		Assert.True(TestGame.Logged("Credits started"));
	}

	[Fact]
	public void BookPromoPanelsAreSizedFromTheReferenceResolution()
	{
		TestGame.Boot();
		// Three pages of 4:3 on a 4:3 screen with a 1024x768 reference: side by side, 1024 apart.
		Assert.Equal(3072f, ((RectTransform)Engine.FindGameObject("Pages").transform).sizeDelta.x);
		RectTransform page = (RectTransform)Engine.FindGameObject("Page2").transform;
		Assert.Equal(new Vector2(1024f, 768f), page.sizeDelta);
		// Page index 2 of 3 is anchored 2.5 pages of 1024 across, 2560, and half the height down,
		// -384.
		Assert.Equal(new Vector2(2560f, -384f), page.anchoredPosition);
		// Two pages of 800: a panel 1600 wide, half a page right, the pages side by side in it.
		RectTransform panel = (RectTransform)Engine.FindGameObject("PagePanel").transform;
		Assert.Equal(new Vector2(1600f, 400f), new Vector2(panel.sizeDelta.x, panel.anchoredPosition.x));
		Transform second = Engine.FindGameObject("PanelPage1").transform;
		Assert.Same(panel, second.parent);
		// The second page, index 1, sits at 400 inside the panel.
		Assert.Equal(400f, ((RectTransform)second).anchoredPosition.x);

		// Four pages of 800 are centred too: 1.5 pages to the right.
		ScaleBookPagePanel four = Scenes.UIObj("FourPages", null).AddComponent<ScaleBookPagePanel>();
		((RectTransform)four.transform).sizeDelta = new Vector2(800f, 600f);
		four.m_contentPages = new RectTransform[4];
		for (int i = 0; i < 4; i++) four.m_contentPages[i] = (RectTransform)Scenes.UIObj("FourPages" + i, null).transform;
		Engine.RunSeconds(0.2f);
		// 1.5 x 800 = 1200, reached within 0.2 s.
		Assert.Equal(1200f, four.transform.position.x);
	}

	[Fact]
	public void BookPagesOnAWiderScreenFillItsWidthInReferenceUnits()
	{
		TestGame.Fresh();
		Screen.SetResolution(2048, 1152, true);   // 16:9, twice the reference width
		Engine.LoadScene(0);
		Engine.RunSeconds(10f);
		RectTransform page = (RectTransform)Engine.FindGameObject("Page2").transform;
		// The scale is 1152 / 768 = 1.5, so 2048 pixels are 1365.3 units wide, and a 4:3 page is
		// 1024 high.
		Assert.Equal(1365.3f, page.sizeDelta.x, 1);
		Assert.Equal(1024f, page.sizeDelta.y, 1);
	}

	/// <summary>
	/// Steps the given frames and returns the largest z tilt below 180 degrees; tilts the other way
	/// wrap above 180 and are skipped.
	/// </summary>
	private static float MaxTilt(Transform t, int frames)
	{
		float max = 0f;
		for (int i = 0; i < frames; i++)
		{
			Engine.Step();
			if (t.eulerAngles.z < 180f) max = Mathf.Max(max, t.eulerAngles.z);
		}
		return max;
	}

	[Fact]
	public void ShakePromoRocksItsObjectAfterItsCooldown()
	{
		TestGame.Boot();
		Transform promo = new GameObject("ShakingPromo").transform;
		ShakePromo shake = promo.gameObject.AddComponent<ShakePromo>();
		shake.cooldown = 2f;
		Engine.RunSeconds(1.9f);
		Assert.True(promo.rotation == Quaternion.identity);
		// With a 2 s cooldown the object is still upright at 1.9 s, then tilts past 14 degrees
		// within 15 frames and comes back to rest before shaking again.
		Assert.True(MaxTilt(promo, 15) > 14f);
		Assert.True(promo.rotation == Quaternion.identity);
		Assert.True(MaxTilt(promo, 75) > 14f); // and again after the next cooldown
	}
}
