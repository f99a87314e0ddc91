/*
 * Checks the Android preloader, web texture loading and several render and debug helpers, each
 * test starting from a fresh boot. The preloader tests point Engine.ExpansionStoragePath at no
 * folder, an empty temporary folder or one holding an obb file, then read the log for download
 * requests, scene loads and the quit request. Most other tests read the previous frame's GUI calls
 * through GuiShows. The web texture test serves a local HttpListener on a free port, maps the host
 * images.test to it and closes it in finally, which ends the background loop.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class PreloaderRenderTests
{
	/// <summary>
	/// Each call uses a new GUID, so every test gets its own empty folder under the system temp
	/// path; nothing removes it afterwards.
	/// </summary>
	private static string TempFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>
	/// Storage is set before LoadScene so the preloader sees it from its first frame; null stands
	/// for storage that is not available.
	/// </summary>
	private static void StartPreloaderOnAndroid(string storage)
	{
		TestGame.Fresh();
		Host.Platform = RuntimePlatform.Android;
		Engine.ExpansionStoragePath = storage;
		Engine.LoadScene(0);
	}

	/// <summary>
	/// Substring search over the previous frame's GUI call lines, so a test can match a whole call
	/// with its rectangle or just a quoted text.
	/// </summary>
	private static bool GuiShows(string text) { return new System.Collections.Generic.List<string>(GUI.LastFrame).Exists(l => l.Contains(text)); }

	[Fact]
	public void PreloaderWithoutStorageShowsTheMessageAndLoadsTheGame()
	{
		StartPreloaderOnAndroid(null);
		Engine.Step();
		Assert.True(GuiShows("Label (10, 10, 1014, 20) \"External storage is not available!\""));
		Assert.True(TestGame.Logged("scene loaded: Main (1)"));
		Assert.False(TestGame.Logged("expansion file download requested"));
	}

	/// <summary>
	/// Requests come every half second, giving two by 1.1 s. By 11.1 s there are six, the app has
	/// asked to quit and Main was never loaded.
	/// </summary>
	[Fact]
	public void PreloaderAsksForTheObbEveryHalfSecondAndQuitsAfterSixTries()
	{
		StartPreloaderOnAndroid(TempFolder());
		Engine.RunSeconds(1.1f);
		Assert.Equal(2, TestGame.Count("expansion file download requested"));
		Engine.RunSeconds(10f);
		Assert.Equal(6, TestGame.Count("expansion file download requested"));
		Assert.True(Engine.QuitRequested);
		Assert.False(TestGame.Logged("scene loaded: Main"));
	}

	/// <summary>
	/// An obb already in place loads Main on the first step with no request. In the second case
	/// main.2 appears after two requests, and polling stops there: the count stays 2, Main loads
	/// and no quit is requested.
	/// </summary>
	[Fact]
	public void PreloaderLoadsTheGameWhenTheObbIsThere()
	{
		string storage = TempFolder();
		File.WriteAllText(Path.Combine(storage, "main.1.example.obb"), "obb");
		StartPreloaderOnAndroid(storage);
		Engine.Step();
		Assert.True(TestGame.Logged("scene loaded: Main (1)"));
		Assert.False(TestGame.Logged("expansion file download requested"));

		// The file arriving while the preloader polls ends the requests and loads the game.
		storage = TempFolder();
		StartPreloaderOnAndroid(storage);
		Engine.RunSeconds(1.1f);
		File.WriteAllText(Path.Combine(storage, "main.2.example.obb"), "obb");
		Engine.RunSeconds(1f);
		Assert.Equal(2, TestGame.Count("expansion file download requested"));
		Assert.True(TestGame.Logged("scene loaded: Main (1)"));
		Assert.False(Engine.QuitRequested);
	}

	// The start of a PNG file: signature and header chunk with the image size.
	private static byte[] Png(int w, int h)
	{
		byte[] d = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 0, 0, 0, 0, 0, 8, 6, 0, 0, 0, 0, 0, 0, 0 };
		// Writes the low 16 bits of width and height high byte first, so Png(16, 8) sets d[19] to
		// 16 and d[23] to 8; sizes above 65535 lose their upper bits. The array is 33 bytes long,
		// the count the server writes.
		d[18] = (byte)(w >> 8); d[19] = (byte)w; d[22] = (byte)(h >> 8); d[23] = (byte)h;
		return d;
	}

	private static Renderer Poster(string name)
	{
		return new GameObject(name).AddComponent<MeshRenderer>();
	}

	/// <summary>
	/// A file URI, a served URL answering with a 32x64 header and a missing path answering 404.
	/// After 0.2 s the first two materials carry the sizes read (16 wide, 64 high), and the
	/// progress box lists each poster, the broken one with its status after 100%.
	/// </summary>
	[Fact]
	public void WebTexturesLoadIntoTheMaterialsAndShowProgressAndErrors()
	{
		TestGame.Boot();
		string file = Path.Combine(TempFolder(), "poster.png");
		File.WriteAllBytes(file, Png(16, 8));
		// Binding to port 0 lets the operating system choose a free port; the listener is stopped
		// right away so HttpListener can use that number.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		// Serves requests until Close makes GetContext throw, and the empty catch turns that into
		// the end of the loop.
		Task.Run(() =>
		{
			try
			{
				while (true)
				{
					HttpListenerContext c = server.GetContext();
					// Sends the 33-byte header of a 32x64 image for the poster path; any other
					// path gets 404 with an empty body.
					if (c.Request.Url.AbsolutePath == "/poster.png") c.Response.OutputStream.Write(Png(32, 64), 0, 33);
					else c.Response.StatusCode = 404;
					c.Response.Close();
				}
			}
			catch (Exception) { }
		});
		try
		{
			// Sends requests for images.test to the local listener, so the test needs no outside
			// network.
			Engine.HostMap["images.test"] = "127.0.0.1:" + port;
			Renderer local = Poster("LocalPoster"), web = Poster("WebPoster"), broken = Poster("BrokenPoster");
			new GameObject("WebTextures").AddComponent<WebToolTextureLoader>().m_webTextures = new[]
			{
				new WebToolTexture { m_imageUrl = new Uri(file).AbsoluteUri, m_material = local.gameObject },
				new WebToolTexture { m_imageUrl = "http://images.test/poster.png", m_material = web.gameObject },
				new WebToolTexture { m_imageUrl = "http://images.test/missing.png", m_material = broken.gameObject }
			};
			Engine.RunSeconds(0.2f);
			Assert.Equal(16, local.sharedMaterial.mainTexture.width);
			Assert.Equal(64, web.sharedMaterial.mainTexture.height);
			Assert.True(GuiShows("Box (5, 678, 200, 85)"));
			Assert.True(GuiShows("\"LocalPoster: 100% \""));
			Assert.True(GuiShows("\"WebPoster: 100% \""));
			Assert.True(GuiShows("\"BrokenPoster: 100% 404 Not Found\""));
		}
		finally
		{
			server.Close();
		}
	}

	/// <summary>
	/// Each call makes a renderer that shares m and carries a SetRenderQueue with the given queue
	/// and flags; the test applies them with the next Step.
	/// </summary>
	private static Renderer Queued(Material m, SetRenderQueue.Queue queue, bool transparent, bool gui)
	{
		Renderer r = new GameObject("Queued").AddComponent<MeshRenderer>();
		r.sharedMaterial = m;
		SetRenderQueue q = r.gameObject.AddComponent<SetRenderQueue>();
		q.m_renderQueue = queue;
		q.m_isTransparent = transparent;
		q.m_isGUI = gui;
		return r;
	}

	/// <summary>
	/// Expects 2890 for transparent Layer2, 1980 for opaque Layer1 and 3890 for GUI Layer2.
	/// Renderers with equal settings end on one material instance and different settings get
	/// another. After ClearMaterials, equal settings get a new instance.
	/// </summary>
	[Fact]
	public void RenderQueuesAreSetAndSameSettingsShareOneMaterial()
	{
		TestGame.Boot();
		Material m = new Material(Shader.Find("Transparent/Diffuse"));
		m.mainTexture = new Texture2D(4, 4);
		Renderer a = Queued(m, SetRenderQueue.Queue.Layer2, true, false);
		Renderer b = Queued(m, SetRenderQueue.Queue.Layer2, true, false);
		Renderer opaque = Queued(m, SetRenderQueue.Queue.Layer1, false, false);
		Renderer gui = Queued(m, SetRenderQueue.Queue.Layer2, true, true);
		Engine.Step();
		Assert.Equal(2890, a.sharedMaterial.renderQueue);
		Assert.Same(a.sharedMaterial, b.sharedMaterial);
		Assert.Equal(1980, opaque.sharedMaterial.renderQueue);
		Assert.Equal(3890, gui.sharedMaterial.renderQueue);
		Assert.NotSame(a.sharedMaterial, opaque.sharedMaterial);

		SetRenderQueue.ClearMaterials();
		Renderer c = Queued(m, SetRenderQueue.Queue.Layer2, true, false);
		Engine.Step();
		Assert.NotSame(a.sharedMaterial, c.sharedMaterial);
		Assert.Equal(2890, c.sharedMaterial.renderQueue);
	}

	/// <summary>
	/// After MaxOrderIndex becomes 10, ScaleByTime(5, 1) switches the sorting order from 3 to 5
	/// between 0.4 s and 0.6 s, while the y scale moves from 0.59 toward 0.55. It reaches 0.55 by
	/// 1.1 s, with x keeping its negative sign.
	/// </summary>
	[Fact]
	public void DepthScalingFollowsTheSettingsObject()
	{
		TestGame.Boot();
		GameObject sprite = new GameObject("Sprite");
		Renderer r = sprite.AddComponent<MeshRenderer>();
		SortingLayerExposed depth = sprite.AddComponent<SortingLayerExposed>();
		depth.EnableAutoScaling = true;
		sprite.transform.localScale = new Vector3(-1f, 1f, 1f);
		Engine.Step();

		// Settings 5, 0.75, 0.35: order 3 scales to 0.75 - 0.08 * 2, mirrored stays mirrored.
		depth.ScaleInstant(3);
		Assert.Equal(-0.59f, sprite.transform.localScale.x, 3);
		Assert.Equal(0.59f, sprite.transform.localScale.y, 3);
		Assert.Equal(3, r.sortingOrder);

		TestGame.Find<Settings>("Settings").MaxOrderIndex = 10;
		depth.ScaleByTime(5, 1f);
		Engine.RunSeconds(0.4f);
		Assert.Equal(3, r.sortingOrder);
		Assert.InRange(sprite.transform.localScale.y, 0.5f, 0.58f);
		Engine.RunSeconds(0.2f);
		Assert.Equal(5, r.sortingOrder);
		Engine.RunSeconds(0.5f);
		Assert.Equal(0.55f, sprite.transform.localScale.y, 3);
		Assert.Equal(-0.55f, sprite.transform.localScale.x, 3);
		sprite.transform.localScale = Vector3.one;   // done scaling: the scale is left alone
		Engine.Step();
		Assert.Equal(Vector3.one, sprite.transform.localScale);
	}

	/// <summary>
	/// Once running, the updater turns updateWhenOffscreen off. Moving the sprite 100 units
	/// sideways switches the renderer off on the next step, and moving it back switches it on
	/// again.
	/// </summary>
	[Fact]
	public void OffScreenSpritesSwitchTheirRendererOffAndBackOn()
	{
		TestGame.Boot();
		Vector3 inView = Camera.main.transform.position + Camera.main.transform.forward * 10f;
		GameObject sprite = new GameObject("Sprite");
		sprite.transform.position = inView;
		SkinnedMeshRenderer r = sprite.AddComponent<SkinnedMeshRenderer>();
		r.updateWhenOffscreen = true;
		sprite.AddComponent<SpriteManagerUpdater>();
		Engine.RunSeconds(0.1f);
		Assert.True(r.enabled);
		Assert.False(r.updateWhenOffscreen);

		sprite.transform.position = inView + new Vector3(100f, 0f, 0f);
		Engine.Step();
		Assert.False(r.enabled);
		sprite.transform.position = inView;
		Engine.Step();
		Assert.True(r.enabled);
	}

	/// <summary>
	/// Holding Up for 2 s moves the 4 s Enter clip to half its length, and holding Down for 3 s
	/// brings it back to 0 and holds it there. Leave stays disabled until PlayLeaveAnimation; one
	/// second later its 2 s clip is half done while Enter's speed stays 0.
	/// </summary>
	[Fact]
	public void AnimTestArrowKeysScrubTheEnterAnimationAndTheLeaveAnimationPlays()
	{
		TestGame.Boot();
		GameObject go = new GameObject("AnimTest");
		Animation anim = go.AddComponent<Animation>();
		anim.playAutomatically = false;
		AnimationClip enter = new AnimationClip("Enter", 4f), leave = new AnimationClip("Leave", 2f);
		anim.AddClip(leave, leave.name);
		anim.AddClip(enter, enter.name);
		AnimTest test = go.AddComponent<AnimTest>();
		test.m_enterAnimation = enter;
		test.m_leaveAnimation = leave;
		Engine.Step();
		Host.SetKey(KeyCode.UpArrow, true);
		Engine.RunSeconds(2f);
		Host.SetKey(KeyCode.UpArrow, false);
		Assert.Equal(0.5f, anim["Enter"].normalizedTime, 2);
		Host.SetKey(KeyCode.DownArrow, true);
		Engine.RunSeconds(3f);
		Assert.Equal(0f, anim["Enter"].normalizedTime, 3);
		Assert.False(anim["Leave"].enabled);

		test.PlayLeaveAnimation();   // the leave clip runs; the enter clip stays frozen
		Engine.RunSeconds(1f);
		Assert.Equal(0.5f, anim["Leave"].normalizedTime, 1);
		Assert.Equal(0f, anim["Enter"].speed);
	}

	/// <summary>
	/// At start one DXT5 texture is counted. A second material that shares it and adds an ARGB32
	/// _AlphaTex is only counted after Check is pressed, which gives DXT5 2 and ARGB32 1.
	/// </summary>
	[Fact]
	public void RuntimeTextureCheckShowsFormatCountsAndRecountsOnCheck()
	{
		TestGame.Boot();
		Renderer a = Poster("Compressed");
		a.sharedMaterial = new Material(Shader.Find("Diffuse"));
		a.sharedMaterial.mainTexture = new Texture2D(4, 4, TextureFormat.DXT5, false);
		new GameObject("TextureCheck").AddComponent<RuntimeTextureCheck>();
		Engine.Step();
		Assert.True(GuiShows("Button (10, 10, 200, 40) \"Check\""));
		Assert.True(GuiShows("\"DXT5: 1\n\" color"));

		Renderer b = Poster("Plain");
		b.sharedMaterial = new Material(a.sharedMaterial);
		b.sharedMaterial.SetTexture("_AlphaTex", new Texture2D(4, 4));
		Engine.Step();
		Assert.True(GuiShows("\"DXT5: 1\n\""));
		// Host.Click takes screen coordinates counted from the bottom, so height minus 30 falls
		// inside the button, which sits 10 to 50 pixels from the top in GUI coordinates.
		Host.Click(100f, Screen.height - 30f);
		Assert.True(GuiShows("\"DXT5: 2\n\" color"));
		Assert.True(GuiShows("\"ARGB32: 1\n\""));
	}

	/// <summary>
	/// Outside the editor, ShowFPS is gone after the first step, so its reference compares equal to
	/// null. AppStatistics logs the root objects at start and again after 30 s: one line at 29 s,
	/// two at 31 s. With IsEditor set, a new ShowFPS stays.
	/// </summary>
	[Fact]
	public void ShowFPSLeavesBuildsUnlessDebuggingAndAppStatisticsLogsTheRootsEveryThirtySeconds()
	{
		TestGame.Boot();
		GameObject go = new GameObject("Stats");
		ShowFPS fps = go.AddComponent<ShowFPS>();
		go.AddComponent<AppStatistics>();
		Engine.Step();
		Assert.True(fps == null);
		Assert.Equal(1, TestGame.Count("Root Object: GameManager"));
		Engine.RunSeconds(29f);
		Assert.Equal(1, TestGame.Count("Root Object: GameManager"));
		Engine.RunSeconds(2f);
		Assert.Equal(2, TestGame.Count("Root Object: GameManager"));

		Host.IsEditor = true;
		fps = go.AddComponent<ShowFPS>();
		Engine.Step();
		Assert.True(fps != null);
	}
}
