/*
 * Boots the example scenes in chosen device languages and platforms and checks localization: texts
 * from the table, fallbacks for missing languages, localized textures, language-bound objects, and
 * fonts picked by name. It also checks sound: one-shot clips and their volumes, the global audio
 * toggle and its stored state, and the global fade around the overview. The remaining sound tests
 * cover music ducking for the audiobook and ambient loops that follow the camera's height. Boot
 * sets the language and platform before the scene loads, and ToStage then moves into the stage.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Localization, fonts and sound, from the start through the example's scenes.
public class LocalizationSoundTests
{
	/// <summary>
	/// The platform defaults to the Linux player; tests pass Android where the device volume
	/// matters.
	/// </summary>
	private static void Boot(SystemLanguage language, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		TestGame.Fresh();
		Host.SystemLanguage = language;
		Host.Platform = platform;
		Engine.LoadScene(0);
		Engine.RunSeconds(10f);
	}

	private static void Run(params string[] command) { Program.Run(command); }
	private static string Loca(string key) { return LocaStringProvider.GetLocalizedString(key); }
	/// <summary>
	/// Matches only the end of a line, because a longer line such as the one with x 0.80 also
	/// contains the shorter text.
	/// </summary>
	private static bool LoggedLine(string end) { return Engine.Lines.Exists(l => l.EndsWith(end)); }

	private static void ToStage()
	{
		Run("send", "Menu", "GotoStage");
		Engine.RunSeconds(12f);
	}

	[Fact]
	public void GermanTextsComeFromTheTableWithLineBreaks()
	{
		Boot(SystemLanguage.German);
		Assert.Equal("Das Buch zum Spiel", TestGame.Find<Text>("Heading").text);
		Run("key", "Escape");
		Engine.Step();
		Assert.Equal("Möchtest du das Spiel beenden?", TestGame.Find<TextMesh>("QuitQuestion").text);
		Run("key", "Escape");
		Run("send", "Menu", "UpdateBannerClicked");
		// Line breaks written in the table become real newlines in single lookups.
		Assert.StartsWith("Für Eltern:\nBitte nach ", TestGame.Find<TextMesh>("Hint").text);
		Assert.Equal("Zieh zwei Finger auseinander,\num näher heranzugehen!", Loca("tutorial_pinch"));
		Text label = Scenes.UIObj("Label", null).AddComponent<Text>();
		label.text = "title";
		label.gameObject.AddComponent<UnityUITextLocalization>();   // no key: the label's text is the key
		Engine.Step();
		Assert.Equal("Spieltitel", label.text);
	}

	[Fact]
	public void LanguagesTheTableLacksFallBackAsWritten()
	{
		Boot(SystemLanguage.French);
		// French is missing from the table, so the heading shows an error marker and the key is
		// logged as unknown.
		Assert.True(TestGame.Logged("Language not found: French (fr)"));
		Assert.Equal("#ERROR_LSP1#", TestGame.Find<Text>("Heading").text);
		Assert.True(TestGame.Logged("Unknown localization key: promo_heading."));

		LocaCSVParser parser = new GameObject("Table").AddComponent<LocaCSVParser>();
		// The first row names the languages and the second gives their codes, tab separated. Both
		// Portuguese variants read the single pt column, while Spanish has none and yields an
		// empty dictionary.
		Scenes.Set(parser, "CSVFile", new TextAsset("KEY\tPortuguese\n\tpt\ntitle\tTítulo do jogo\nplay\tJogar"));
		Assert.Equal("Título do jogo", parser.GetLocalizedDictionary(LocaLanguageLong.Portuguese_Brasil)["title"]);
		Assert.Equal("Jogar", parser.GetLocalizedDictionary(LocaLanguageLong.Portuguese)["play"]);   // the last row, no newline after it
		Assert.Empty(parser.GetLocalizedDictionary(LocaLanguageLong.Spanish_Spain));
		Assert.True(TestGame.Logged("Language not found: Spanish_Spain (es_ES)"));
	}

	[Fact]
	public void SetLanguageAndCombinedStringsActAsWritten()
	{
		Boot(SystemLanguage.German);
		LocaStringProvider.SetLanguage(LocaLanguageLong.English);
		// SetLanguage logs the change, and lookups switch at once.
		Assert.True(TestGame.Logged("Change from German to English"));
		Assert.Equal("Game title", Loca("title"));
		LocaStringProvider.SetLanguage(LocaLanguageLong.German);   // back to the device language
		Assert.Equal("Spieltitel", Loca("title"));

		string all = LocaStringProvider.GetAllLocalizedStringsCombined(LocaLanguageLong.German);
		// The combined string keeps the table's line breaks as a backslash and n, unlike single
		// lookups.
		Assert.StartsWith("SpieltitelLos geht's!ImpressumFür Eltern:\\nBitte nach links wischen", all);
		Assert.EndsWith("Dank an unsere kleinen Tester", all);
		Assert.Equal("Spieltitel", Loca("title"));
	}

	[Fact]
	public void UnlistedDeviceLanguagePlaysInEnglish()
	{
		Boot(SystemLanguage.Thai);
		Assert.True(TestGame.Logged("ERROR CONVERTING SYSTEMLANGUAGE..."));
		// Thai is not converted and is logged, so the device language falls back to en.
		Assert.Equal("en", PlayerManager.DeviceLanguage.ToShortString());
		Assert.Equal("The book of the game", TestGame.Find<Text>("Heading").text);
	}

	private static Renderer TextureLoader(string name)
	{
		// The loader is added for the name, and one step lets it load; the renderer's texture
		// shows the result.
		GameObject go = new GameObject(name);
		LocalizedTextureLoader loader = go.AddComponent<LocalizedTextureLoader>();
		loader.m_targetRenderer = go.AddComponent<MeshRenderer>();
		loader.m_name = name;
		Engine.Step();
		return loader.m_targetRenderer;
	}

	[Fact]
	public void LocalizedTexturesFallBackToEnglishThenMagenta()
	{
		Boot(SystemLanguage.German);
		// XX in the name takes the language code: de under German, and en when French has no file.
		// When neither exists the texture is magenta and the error is logged.
		Assert.Equal("flag_de", TextureLoader("flag_XX").material.mainTexture.name);
		Host.SystemLanguage = SystemLanguage.French;
		Assert.Equal("flag_en", TextureLoader("flag_XX").material.mainTexture.name);
		Texture2D missing = (Texture2D)TextureLoader("sign_XX").material.mainTexture;
		Assert.Equal(new Color(1f, 0f, 1f, 1f), missing.GetPixel(0, 0));
		Assert.True(TestGame.Logged("Error loading localized texture file (fr & en): sign_XX"));
	}

	[Fact]
	public void LanguageBoundObjectsStayOnlyInTheirLanguages()
	{
		Boot(SystemLanguage.German);
		GameObject kept = new GameObject("Kept");
		// English and German allowed: the object stays and only the component goes. English only:
		// the object is destroyed. Two steps allow for Unity's deferred destroy.
		kept.AddComponent<RemoveAssetBasedOnLanguage>().m_allowedLanguages = new LocaLanguage[] { LocaLanguageLong.English, LocaLanguageLong.German };
		GameObject removed = new GameObject("Removed");
		removed.AddComponent<RemoveAssetBasedOnLanguage>().m_allowedLanguages = new LocaLanguage[] { LocaLanguageLong.English };
		Engine.Step();
		Engine.Step();
		Assert.True(kept != null && kept.GetComponent<RemoveAssetBasedOnLanguage>() == null);
		Assert.True(removed == null);
	}

	[Fact]
	public void FontsByClassAndTheSizeReadFromTheName()
	{
		TestGame.Boot();
		Run("key", "Escape");
		Engine.Step();
		TextMesh question = TestGame.Find<TextMesh>("QuitQuestion");
		// The font's name carries its class, a scale and a size, here Standard, 1.0 and 40, and
		// the component's font size matches that 40.
		Assert.Equal("Standard_1.0_40", question.font.name);
		Assert.Same(question.font.material, question.GetComponent<Renderer>().sharedMaterial);
		Assert.Equal(40f, question.GetComponent<TextMeshContentSelector>().m_fontSize);
		Assert.Equal(1.1f, question.transform.localPosition.y, 3);

		Run("key", "Escape");
		Run("send", "Menu", "OpenCredits");
		Engine.Step();
		Transform credits = Engine.FindGameObject("CreditsText").transform.GetChild(0);
		Assert.Equal("Credits_1.3_32", credits.GetComponent<TextMesh>().font.name);
		// 0.026 times the size 32 times the scale 1.3 gives a y offset of about 1.08.
		Assert.Equal(0.026f * 32f * 1.3f, credits.localPosition.y, 3);
	}

	[Fact]
	public void ClickCameraAndClipSoundsPlayAtTheirVolumes()
	{
		TestGame.Boot();
		ToStage();
		// The scene's camera and stage-start one-shots play at full volume.
		Assert.True(LoggedLine("audio one-shot 'camera' on SoundManager volume 1.00"));
		Assert.True(LoggedLine("audio one-shot 'stage_start' on SoundManager volume 1.00"));
		// The enter move's camera sound plays while the global fade level is still 0.
		Assert.True(LoggedLine("audio one-shot 'camera' on SoundManager volume 1.00 x 0.80"));

		Run("send", "Burghof", "OnOverviewButton");
		Assert.True(TestGame.Logged("audio one-shot 'click_ingame'"));
		Run("key", "Escape");
		Assert.True(TestGame.Logged("audio one-shot 'click_default'"));
		Run("send", "Burghof", "ToggleGlobalAudio");
		Assert.True(TestGame.Logged("audio one-shot 'click_menu'"));
		// The line count before and after shows that PlayClip adds nothing while global audio is
		// off.
		int count = Engine.Lines.Count;
		SoundManager.PlayClip(Scenes.Sound("win")); // global audio is off now
		Assert.Equal(count, Engine.Lines.Count);
	}

	[Fact]
	public void GlobalAudioToggleOncePerFrameMovesButtonsAndMusicAndIsKept()
	{
		TestGame.Boot();
		string prefs = Engine.PlayerPrefsPath;
		StageMap map = TestGame.Find<StageMap>("Menu");
		// Two toggles in one frame count once: audio ends off, with one log line after the menu
		// click, the off button shown and the music at 0.
		map.ToggleGlobalAudio();
		map.ToggleGlobalAudio();
		Assert.False(SoundManager.GlobalAudioState);
		Assert.Equal(1, TestGame.Count("Global audio off"));
		Assert.True(Engine.Lines.FindIndex(l => l.Contains("'click_menu'")) < Engine.Lines.FindIndex(l => l.Contains("Global audio off")));
		Assert.True(map.m_buttonSoundOff.activeSelf && !map.m_buttonSoundOn.activeSelf);
		Assert.Equal(0f, TestGame.Find<AudioSource>("Music").volume);

		// A fresh start on the same prefs file restores the off state, and toggling turns the
		// music back up to 0.8.
		TestGame.Fresh();
		Engine.PlayerPrefsPath = prefs;
		Engine.LoadScene(0);
		Engine.RunSeconds(10f);
		map = TestGame.Find<StageMap>("Menu");
		Assert.True(map.m_buttonSoundOff.activeSelf && !map.m_buttonSoundOn.activeSelf);
		map.ToggleGlobalAudio();
		Assert.True(map.m_buttonSoundOn.activeSelf && !map.m_buttonSoundOff.activeSelf);
		Assert.Equal(0.8f, TestGame.Find<AudioSource>("Music").volume);
	}

	[Fact]
	public void GlobalVolumeFadesOutToTheOverviewAndBackInAfterItsDelay()
	{
		TestGame.Boot();
		ToStage();
		AudioSource upper = TestGame.Find<AudioSource>("_AmbientAudio_Upper");
		Assert.Equal(0.75f, upper.volume, 3);
		Run("send", "Burghof", "OnOverviewButton");
		Engine.RunSeconds(3f);
		Assert.Equal(GameManager.GameStates.Overview, GameManager.GetInstance.GameState);
		Assert.Equal(0f, upper.volume);
		Run("click", "512", "384"); // back to the stage: 1.75 s delay, then 1.75 s fade
		// At 1.5 s the delay is still running and the volume is 0. At 2.6 s, 0.85 s into the 1.75
		// s fade, it is near half. By 4.1 s it is back at 1.
		Engine.RunSeconds(1.5f);
		Assert.Equal(0f, SoundManager.GlobalAudioVolume);
		Engine.RunSeconds(1.1f);
		Assert.InRange(SoundManager.GlobalAudioVolume, 0.4f, 0.6f);
		Engine.RunSeconds(1.5f);
		Assert.Equal(1f, SoundManager.GlobalAudioVolume);
		Assert.True(upper.volume > 0f);
	}

	[Fact]
	public void MusicFadesOutForTheAudiobookAndResumesWhereItStopped()
	{
		TestGame.Boot();
		Run("send", "Menu", "OpenBookPromo");
		Engine.RunSeconds(2f);
		Run("send", "BookPromoScreen", "EnableLookInside", "0");
		AudioSource music = TestGame.Find<AudioSource>("Music");
		float before = music.time;
		// Play stops the music within a second. Stop restarts it between 0.4 and 0.6 s past its
		// earlier time, near 0.4 after 0.75 s, and at 0.8 after 1.75 s.
		Run("send", "Hoerbuch", "OnPlayButton");
		Engine.RunSeconds(1f);
		Assert.False(music.isPlaying);
		Run("send", "Hoerbuch", "OnStopButton");
		Assert.True(music.isPlaying);
		Assert.InRange(music.time, before + 0.4f, before + 0.6f);
		Engine.RunSeconds(0.75f);
		Assert.InRange(music.volume, 0.3f, 0.5f);
		Engine.RunSeconds(1f);
		Assert.Equal(0.8f, music.volume);
	}

	[Fact]
	public void AtmoLoopsCrossfadeByCameraHeightWithTheDeviceVolume()
	{
		Boot(SystemLanguage.English, RuntimePlatform.Android);
		ToStage();
		AudioSource upper = TestGame.Find<AudioSource>("_AmbientAudio_Upper");
		AudioSource lower = TestGame.Find<AudioSource>("_AmbientAudio_Lower");
		// On Android each loop is scaled by 0.5: the upper loop starts at 0.5 x 0.75.
		Assert.Equal(0.5f * 0.75f, upper.volume, 3);
		Run("drag", "500", "200", "500", "600");
		Engine.RunSeconds(3f);
		// At camera y -3 the upper loop is 0.5 x (1 - 0.65²) = 0.289 and the lower 0.5 x (1 -
		// 0.35²) = 0.439; switching global audio off silences both.
		Assert.Equal(-3f, Camera.main.transform.position.y, 2);
		Assert.Equal(0.5f * (1f - 0.65f * 0.65f), upper.volume, 3);
		Assert.Equal(0.5f * (1f - 0.35f * 0.35f), lower.volume, 3);
		Run("send", "Burghof", "ToggleGlobalAudio");
		Engine.RunSeconds(0.4f);
		Assert.Equal(0f, upper.volume + lower.volume);
	}

	[Fact]
	public void AudioOneShotButtonsPlayTheirClips()
	{
		TestGame.Boot();
		AudioOneShot shots = new GameObject("OneShots").AddComponent<AudioOneShot>();
		for (int i = 1; i <= 3; i++)
			Scenes.Set(shots, "c" + i, AudioClip.Create("s" + i, 100, 1, 100, false));
		// GUI rects count y from the top: S1 is at 10..40, S2 at 50..80, S3 at 90..120.
		Run("click", "100", "745");
		Run("click", "100", "705");
		Run("click", "100", "665");
		// On the 768-pixel-high screen, y 745, 705 and 665 are 23, 63 and 103 from the top, one
		// inside each button; x 400 is outside them all, so three shots in all.
		Run("click", "400", "745");
		for (int i = 1; i <= 3; i++)
			Assert.True(TestGame.Logged("audio one-shot 's" + i + "' on OneShots"));
		Assert.Equal(3, TestGame.Count("on OneShots"));
	}
}
