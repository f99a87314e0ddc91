/*
 * Exercises the cross-promotion library's static managers through the test host. It covers the
 * language, country and device codes derived from host settings, and the request URL built from
 * them. It also covers opening links, the kids-button listener, news-date comparison, and the
 * client-behaviour download from a local server. The last test checks that popup and usage calls
 * change nothing while the library is disabled. Each test calls TestGame.Fresh first, and the
 * download tests step the engine twice before checking what was stored.
 */
using RenmeRia;
using UnityEngine;
using Xunit;

// The cross-promotion library, used as its example does.
public class CrossPromoTests
{
	/// <summary>
	/// PlayerPrefs key holding the last news date; the tests read it directly because they check
	/// the stored string itself.
	/// </summary>
	private const string c_newsKey = "RDWebManager_news_lastNewsUpdateDate";

	[Fact]
	public void CodesFollowTheSystemLanguageAndTheScreen()
	{
		TestGame.Fresh();
		Host.SystemLanguage = SystemLanguage.German;
		Assert.Equal("de", RDDataManager.LanguageCode);
		Assert.Equal("DE", RDDataManager.CountryCode);
		// The language code is cached until it is set to null; the country is not.
		Host.SystemLanguage = SystemLanguage.French;
		Assert.Equal("de", RDDataManager.LanguageCode);
		Assert.Equal("FR", RDDataManager.CountryCode);
		RDDataManager.LanguageCode = null;
		Assert.Equal("fr", RDDataManager.LanguageCode);
		// Japanese gives en and US once the cached language is cleared.
		Host.SystemLanguage = SystemLanguage.Japanese;
		RDDataManager.LanguageCode = null;
		Assert.Equal("en", RDDataManager.LanguageCode);
		Assert.Equal("US", RDDataManager.CountryCode);

		// The device type follows the resolution: 640x1136 is the tall iPhone, 960x640 the classic
		// one, and 1334x750 is reported as iPad.
		Screen.SetResolution(640, 1136, true);
		Assert.Equal(RenmeRia.DeviceType.iPhone4inch, RDDataManager.DeviceType);
		Screen.SetResolution(960, 640, true);
		Assert.Equal(RenmeRia.DeviceType.iPhoneClassic, RDDataManager.DeviceType);
		Screen.SetResolution(1334, 750, true);
		Assert.Equal(RenmeRia.DeviceType.iPad, RDDataManager.DeviceType);
	}

	[Fact]
	public void GetURLCarriesAppDeviceLanguageCountryAppsAndSuffix()
	{
		TestGame.Fresh();
		Host.SystemLanguage = SystemLanguage.German;
		PlayerPrefs.SetString(RDWebManager.GetKey("appIds"), "com.example.stories");
		// The expected URL is the host and path, then app, device, language, country and
		// installedApps, with the suffix appended unchanged.
		Assert.Equal("http://crosspromo-int.example/services/popups/popup_v1.html?app=bookworld&device=iPad&language=de&country=DE&installedApps=&index=0",
			RDWebManager.GetURL("/services/popups/popup_v1.html", "bookworld", "&index=0"));

		Screen.SetResolution(960, 640, true);
		// On the 960x640 screen the device parameter is the plain iPhone, not the enum name
		// iPhoneClassic.
		Assert.Contains("&device=iPhone&", RDWebManager.GetURL("/p", "a", ""));
		// Handhelds send their model without spaces.
		Host.Platform = RuntimePlatform.Android;
		Host.DeviceModel = "Tab 10 Kids";
		Assert.Contains("&device=Tab10Kids&", RDWebManager.GetURL("/p", "a", ""));
	}

	[Fact]
	public void MoreGamesAndNewsOpenTheirAddresses()
	{
		TestGame.Fresh();
		RDWebManager.OpenMoreGames();
		RDWebManager.OpenNews();
		// In the harness both calls only log an open-URL effect, which is checked by its text.
		Assert.True(TestGame.Logged("Effect: open URL market://search?q=pub:Sample+Publisher"));
		Assert.True(TestGame.Logged("Effect: open URL http://www.games.example"));
	}

	[Fact]
	public void KidsButtonListenersHearOnlyChanges()
	{
		TestGame.Fresh();
		int told = 0;
		// told counts listener calls, and last keeps the value passed; it starts at true so the
		// final false shows the listener really ran.
		bool last = true;
		// No listener: the cache stays as it is.
		RDWebManager.lastShouldShowKidsChannelButton = true;
		Assert.False(RDWebManager.ShouldShowKidsButton());
		Assert.True(RDWebManager.lastShouldShowKidsChannelButton);

		RDWebManager.OnShowKidsChannelButton = delegate (bool show) { told++; last = show; };
		// The first call sees false against the cached true and notifies; the second sees the same
		// false and does not, so told ends at 1.
		RDWebManager.ShouldShowKidsButton();
		RDWebManager.ShouldShowKidsButton();
		Assert.Equal(1, told);
		Assert.False(last);
		Assert.False(RDWebManager.lastShouldShowKidsChannelButton);
	}

	[Fact]
	public void NewsDateIsStoredFirstAndOnlyALaterOneIsAnUpdate()
	{
		TestGame.Fresh();
		int updates = 0;
		RDWebManager.OnNewsUpdated += delegate { updates++; };

		// With nothing stored, the first date is only saved and counts as no update.
		RDWebManager.CompareLastNewsUpdateDate("2015-03-02T10:00:00");
		Assert.Equal("2015-03-02T10:00:00", PlayerPrefs.GetString(c_newsKey));
		Assert.Equal(0, updates);
		Assert.False(RDWebManager.NewsUpdated);

		// An earlier date, an equal one and an unparseable string each leave the count at 0.
		RDWebManager.CompareLastNewsUpdateDate("2015-03-01T10:00:00");
		RDWebManager.CompareLastNewsUpdateDate("2015-03-02T10:00:00");
		RDWebManager.CompareLastNewsUpdateDate("next week");
		Assert.Equal(0, updates);
		Assert.False(RDWebManager.NewsUpdated);

		// One second later counts as an update, yet the stored date stays the first one, as the
		// last assertion shows.
		RDWebManager.CompareLastNewsUpdateDate("2015-03-02T10:00:01");
		Assert.Equal(1, updates);
		Assert.True(RDWebManager.NewsUpdated);
		Assert.Equal("2015-03-02T10:00:00", PlayerPrefs.GetString(c_newsKey));
	}

	[Fact]
	public void ClientBehaviourIsDownloadedStoredAndComparesTheNewsDate()
	{
		TestGame.Fresh();
		CrossPromoServer server = new CrossPromoServer();
		server.Start();
		try
		{
			// Requests for the library's host name are sent to the local server's address.
			Engine.HostMap["crosspromo-int.example"] = server.Address;
			Host.SystemLanguage = SystemLanguage.German;
			RDWebManager.AppID = "bookworld";
			// An older stored date makes the downloaded news date count as one update.
			PlayerPrefs.SetString(c_newsKey, "2015-01-01T00:00:00");
			int updates = 0;
			RDWebManager.OnNewsUpdated += delegate { updates++; };

			RDWebManager.UpdateClientBehaviour();
			Engine.Step();
			Engine.Step();

			// The downloaded settings land in PlayerPrefs under keys that GetKey builds from the
			// path of names.
			Assert.Equal("true", PlayerPrefs.GetString(RDWebManager.GetKey("popups", "enabled")));
			Assert.Equal(7f, PlayerPrefs.GetFloat(RDWebManager.GetKey("popups", "frequency", "days")));
			Assert.Equal("de", PlayerPrefs.GetString(RDWebManager.GetKey("popups", "userSegmentation", "languages")));
			Assert.Equal("all", PlayerPrefs.GetString(RDWebManager.GetKey("popups", "userSegmentation", "userType")));
			Assert.Equal("com.example.stories,com.example.puzzles", PlayerPrefs.GetString(RDWebManager.GetKey("appIds")));
			Assert.Equal(1, updates);
			Assert.True(RDWebManager.NewsUpdated);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void ClientBehaviourDownloadFailureStoresNothing()
	{
		TestGame.Fresh();
		CrossPromoServer server = new CrossPromoServer();
		server.Start();
		// Starting and then stopping the server leaves an address with nothing listening, so the
		// download fails.
		server.Stop();
		Engine.HostMap["crosspromo-int.example"] = server.Address;

		RDWebManager.UpdateClientBehaviour();
		Engine.Step();
		Engine.Step();

		Assert.True(TestGame.Logged("client behaviour download failed"));
		Assert.False(PlayerPrefs.HasKey(RDWebManager.GetKey("popups", "enabled")));
		Assert.False(PlayerPrefs.HasKey(c_newsKey));
	}

	[Fact]
	public void PopupsAndUsageChangeNothingWhileDisabled()
	{
		TestGame.Fresh();
		// Stored so that each call would act if the library were enabled.
		PlayerPrefs.SetString(RDWebManager.GetKey("popups", "enabled"), "true");
		PlayerPrefs.SetFloat(RDWebManager.GetKey("popups", "gameEvents", "StageVisited"), 1f);
		RDWebManager.lastShouldShowKidsChannelButton = true;
		int told = 0;
		RDWebManager.OnShowKidsChannelButton = delegate (bool show) { told++; };

		Assert.False(RDWebManager.ShowPopup());
		Assert.False(RDWebManager.OpenPopup());
		RDWebManager.OpenKidsView();
		RDWebManager.NotifyAboutAppStart(false);
		RDWebManager.NotifyAboutGameEvent(GameEvent.StageVisited);
		RDWebManager.SetUserType(UserType.paying);
		Engine.Step();

		// Every call returned false or did nothing: no listener call, no log line, no URL, no
		// async task object and no stored key.
		Assert.Equal(0, told);
		Assert.False(TestGame.Logged("RDDataManager:"));
		Assert.False(TestGame.Logged("open URL"));
		Assert.Null(Object.FindObjectOfType<RDWebManagerAsyncTask>());
		Assert.False(PlayerPrefs.HasKey("RDWebManagerDailyPopupKey"));
		Assert.False(PlayerPrefs.HasKey(RDWebManager.GetKey("usage", "gameEvents", "StageVisited")));
		Assert.False(PlayerPrefs.HasKey(RDWebManager.GetKey("usage", "userSegmentation", "userType")));
	}
}
