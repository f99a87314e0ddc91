// The cross-promotion library used on its own: the promo host is pointed at the local
// server stand-in, the client behaviour is downloaded and stored, and a popup is asked for.
using RenmeRia;
using UnityEngine;

public static class RenmeRiaExample
{
	public static void Run()
	{
		CrossPromoServer server = new CrossPromoServer();
		server.Start();
		Engine.HostMap["crosspromo-int.example"] = server.Address;
		RDWebManager.AppID = "bookworld";

		Debug.Log("promo: language=" + RDDataManager.LanguageCode + " country=" + RDDataManager.CountryCode + " device=" + RDDataManager.DeviceType);
		Debug.Log("promo: popup address " + RDWebManager.GetURL("/services/popups/popup_v1.html", RDWebManager.AppID, "&index=0"));

		RDWebManager.OnNewsUpdatedHandler onNews = delegate { Debug.Log("promo: news updated"); };
		RDWebManager.OnNewsUpdated += onNews;
		RDWebManager.UpdateClientBehaviour();
		// The download ends on the next frame; the answer is stored then.
		Engine.RunSeconds(0.5f);
		RDWebManager.OnNewsUpdated -= onNews;

		string enabledKey = RDWebManager.GetKey("popups", "enabled");

		Debug.Log("promo: " + enabledKey + "=" + PlayerPrefs.GetString(enabledKey, "(none)"));
		string languagesKey = RDWebManager.GetKey("popups", "userSegmentation", "languages");
		Debug.Log("promo: " + languagesKey + "=" + PlayerPrefs.GetString(languagesKey, "(none)"));
		string daysKey = RDWebManager.GetKey("popups", "frequency", "days");
		Debug.Log("promo: " + daysKey + "=" + PlayerPrefs.GetFloat(daysKey, -1f));
		Debug.Log("promo: news date " + PlayerPrefs.GetString(RDWebManager.GetKey("news", "lastNewsUpdateDate"), "(none)"));

		// Enabled answers false in this build, so no popup is shown.
		Debug.Log("promo: ShowPopup=" + RDWebManager.ShowPopup());
		server.Stop();
	}
}
