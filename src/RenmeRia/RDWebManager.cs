/*
 * Decides when to show cross-promotion popups and the kids view, and builds the URLs they open.
 * Configuration comes from PlayerPrefs keys under "popups", "kidsView" and "appIds", which this
 * class only reads. Counters and dates it writes go under "usage", plus a popup index.
 * NotifyAboutAppStart and NotifyAboutGameEvent count usage and trigger ShowPopup, either directly
 * or through RDWebManagerAsyncTask. ShowPopup applies segmentation and frequency caps, then goes
 * through OpenPopupWithOnlineCheck, OpenPopup and GetURL to OpenWebView. Most entry points return
 * at once unless Enabled is true, and all state is static.
 */
using UnityEngine;
using System;
using System.Linq;

namespace RenmeRia
{
	public delegate void OnShowKidsChannelButton(bool show);

	public class RDWebManager : MonoBehaviour 
	{
		public delegate void OnNewsUpdatedHandler();
		public static event OnNewsUpdatedHandler OnNewsUpdated;
		
	    /// <summary>
	    /// Holds the last value passed to the callback. It is updated only when a subscriber
	    /// exists, so a change seen with no subscriber is reported on a later check once someone
	    /// subscribes.
	    /// </summary>
	    public static bool lastShouldShowKidsChannelButton = false;		
		public static OnShowKidsChannelButton OnShowKidsChannelButton;

		
		// **********************************************************************************
		// Usage
		// **********************************************************************************
		
		public static string AppID = "undefined";
		
		private static bool _enabled = true;
		public static bool Enabled 
		{ 
			get 
			{
				return false;
			} 
			set
			{
				_enabled = value;
			}
		}

		public static bool ShouldShowKidsButton() 
		{
			// The callback fires only when the result differs from the last reported value, not on
			// every call.
			bool show = RDNativeBindings.CanOpenURL("kidsentertainmentchannel://");
			if (show != lastShouldShowKidsChannelButton && OnShowKidsChannelButton != null) {
				OnShowKidsChannelButton(show);
				lastShouldShowKidsChannelButton = show;
			}
			return show;
		}


		public static void OpenKidsView() 
		{
			if (!Enabled) {
				return;
			}
			
			if (!ShouldShowKidsButton()) {
				return;
			}
			
			// A missing appIds key is passed on as an empty string rather than null.
			string appIDs = GetPlayerPrefsString("kidsView", "appIds");
			if (appIDs == null) {
				appIDs = string.Empty;
			}
			string installedApps = RDNativeBindings.CheckInstalledApps(appIDs);
			// When no kids apps are reported, the kids channel URL scheme is opened directly and
			// no web page is built.
			if (string.IsNullOrEmpty(installedApps)) {
				Application.OpenURL("kidsentertainmentchannel://");
				return;
			}
			
			bool offline = Application.internetReachability == NetworkReachability.NotReachable;
			if (!offline) {
				string updateDate = GetPlayerPrefsString("kidsView", "kidsViewUpdateDate");
				string lastOpenedDate = GetPlayerPrefsString("usage", "kidsView", "lastOpenedDate");
				// Online only: the web view cache is cleared when there is no update date, or when
				// it equals the stored last-opened date.
				if (string.IsNullOrEmpty(updateDate) || updateDate.Equals(lastOpenedDate)) {
					RDNativeBindings.EmptyWebViewCache();
				}
			}
				
			// GetURL appends this suffix after its own parameters, so the suffix starts with "&".
			string installedAppsSuffix = "&installedKidsApps=" + installedApps;
				
			string url = GetURL("/services/kidsview/kidsview_v1.html", AppID, installedAppsSuffix);
			OpenWebView("kidsView", url);
		}
		
		public static void OpenMoreGames() 
		{
			Application.OpenURL( "market://search?q=pub:Sample+Publisher " );
		}

		public static void OpenNews() 
		{
			Application.OpenURL( "http://www.games.example" );
		}
		
		/// <summary>
		/// Kept only in memory, so the seconds-between-impressions cap starts over with each
		/// process launch.
		/// </summary>
		public static DateTime? lastPopupImpression = null;

		/// <summary>
		/// True from the moment CompareLastNewsUpdateDate finds a newer date until
		/// SaveLastNewsUpdateDate() persists and clears it.
		/// </summary>
		public static bool NewsUpdated { get { return _lastNewsUpdateDate != null; } }

		public static DateTime? lastAppPause = null;
		/// <summary>
		/// OpenWebView sets both flags so that the pause and resume caused by leaving for the
		/// browser are not counted as a session. NotifyAboutAppStart reads them only in the editor.
		/// </summary>
		public static bool IgnoreNextAppPause = false;
		public static bool IgnoreNextAppStart = false;

		private static bool OpenWebView(string name, string url)
		{
			// Past this check the method always returns true after opening the URL.
			if (!Enabled) {
				return false;
			}

			RDDataManager.Log("OpenWebView and ignoring next app pause and start");
			IgnoreNextAppPause = true;
			IgnoreNextAppStart = true;

			Application.OpenURL(url);
				
			return true;
		}
		
		public static bool OpenPopupWithOnlineCheck() 
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				RDDataManager.Log("OpenPopup aborted, because the device is offline");
				return false;
			}
			
			return OpenPopup();
		}
		
		public static bool OpenPopup() 
		{
			if (!Enabled) {
				return false;
			}
			
			string key = "RDWebManagerDailyPopupKey";
			// With no stored value the default -1 becomes index 0; a stored 4 becomes 5. If the
			// increment wraps past int.MaxValue to a negative value, the index restarts at 0.
			int popupIndex = PlayerPrefs.GetInt(key, -1);
			popupIndex++;
			if (popupIndex < 0) {
				popupIndex = 0;
			}
			
			string indexSuffix = "&index=" + popupIndex;
			string url = GetURL("/services/popups/popup_v1.html", AppID, indexSuffix);
			if (OpenWebView("popup", url)) {
				// The new index is stored only after the open succeeded, so a failed open sends
				// the same index next time.
				PlayerPrefs.SetInt(key, popupIndex);
				return true;
			}
			RDDataManager.Log("OpenPopup aborted, because another webview is visible");
			return false;
		}

		// **********************************************************************************
		// General
		// **********************************************************************************		

		public static string GetURL(string path, string appid, string suffix) 
		{
			// Handheld devices send their model with spaces removed, so "A B" becomes "AB". Other
			// devices send "iPad" or "iPhone", chosen by RDDataManager's screen-size class.
			string device = "iPhone";
			if (SystemInfo.deviceType == UnityEngine.DeviceType.Handheld) {
				device = SystemInfo.deviceModel.Replace(" ", string.Empty);
			} else {
				if (RDDataManager.DeviceType == DeviceType.iPad) {
					device = "iPad";
				}
			}
			
			string url = "http://";
			if (RDDataManager.IsAppStoreBuild) {
				url += "crosspromo.example";
			} else {
				url += "crosspromo-int.example";
			}
			
			// This only logs. The URL is still built, using the appid argument rather than AppID.
			if (string.IsNullOrEmpty(AppID)) {
				RDDataManager.Log("APP ID IS NULL OR EMPTY !!!!");
			}
			
			// Values are appended as they are, without escaping, so they are expected to contain
			// no "&", "=" or spaces.
			url += path;
			url += "?app=";
			url += appid;
			url += "&device=";
			url += device;
			
			url += "&language=" + RDDataManager.LanguageCode;
			
			url += "&country=" + RDDataManager.CountryCode;

			// When the appIds key is missing or empty, installedApps is still appended, with an
			// empty value.
			string appIDs = GetPlayerPrefsString("appIds");
			string installedApps = string.Empty;
			if (!string.IsNullOrEmpty(appIDs)) {
				installedApps = RDNativeBindings.CheckInstalledApps(appIDs);
			}
			
			url += "&installedApps=";
			url += installedApps;
			
			url += suffix;
			
			RDDataManager.Log("GetURL return url=" + url);
			return url;
		}

		// **********************************************************************************
		// Usage For Popup
		// **********************************************************************************
		public static bool ShowPopup()
		{
			if (!Enabled) {
				return false;
			}
			
			RDDataManager.Log("RDWebManager.ShowPopup()");

			// A missing key disables popups, the same as the string "false".
			string enabled = GetPlayerPrefsString("popups", "enabled");
			if (enabled == null || enabled.Equals("false")) {
				RDDataManager.Log("popup is disabled");
				return false;	
			}

			string userType = GetPlayerPrefsString("popups", "userSegmentation", "userType");
			string languages = GetPlayerPrefsString("popups", "userSegmentation", "languages");
			string countries = GetPlayerPrefsString("popups", "userSegmentation", "countries");
			// A null segmentation value means no restriction, and userType "all" matches everyone.
			// A user whose type was never set counts as "nonPaying".
			if (userType != null && !"all".Equals(userType)) {
				string userTypeFromPlayerPrefs = GetPlayerPrefsString("usage", "userSegmentation", "userType");
				if (string.IsNullOrEmpty(userTypeFromPlayerPrefs)) {
					userTypeFromPlayerPrefs = "nonPaying";
				}
				
				if (!userType.Equals(userTypeFromPlayerPrefs)) {
					RDDataManager.Log("popup is not displayed because of usertype=" + userTypeFromPlayerPrefs + " does not match " + userType);
					return false;	
				}
			}
			// This is a substring test, so countries "DE,FR" admits "DE" whatever separator is
			// used. The same holds for languages below.
			if (countries != null && !countries.Contains(RDDataManager.CountryCode)) {
				RDDataManager.Log("popup is not displayed because of country=" + RDDataManager.CountryCode + " is not in allowed countries=" + countries);
				return false;	
			}
			if (languages != null && !languages.Contains(RDDataManager.LanguageCode)) {
				RDDataManager.Log("popup is not displayed because of language=" + RDDataManager.LanguageCode + " not in allowed languages=" + languages);
				return false;	
			}
			
			// The stored reset date has no time part, so it parses as midnight. With days=7 and a
			// reset eight days ago, TotalDays is about 8, which is above 7, so today's date is
			// stored and impressions drop to 0. A missing or unparseable date resets as well.
			float? dayThreshold = GetPlayerPrefsFloat("popups", "frequency", "days");
			if (dayThreshold != null) {
				string lastResetDateString = GetPlayerPrefsString("usage", "frequency", "lastResetDate");
				
				DateTime lastResetDate;
				DateTime now = DateTime.Now;
				bool reset = false;
				if (DateTime.TryParseExact(lastResetDateString, "yyyy-MM-dd", System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None, out lastResetDate)) {
					TimeSpan diffDays = now.Subtract(lastResetDate);
					if (((double) dayThreshold.Value).CompareTo(diffDays.TotalDays) < 0) {
						reset = true;
					}
				} else {
					// we dont know the last reset date, so we reset the impression count
					reset = true;
				}
				
				if (reset) {
					string nowString = now.ToString("yyyy-MM-dd", System.Globalization.DateTimeFormatInfo.InvariantInfo);
					SetPlayerPrefsString(nowString, "usage", "frequency", "lastResetDate");
					SetPlayerPrefsInteger(0, "usage", "frequency", "impressions");				
				}
			}
					
			float? impressionThreshold = GetPlayerPrefsFloat("popups", "frequency", "impressions");
			int impressions = 0;
			if (impressionThreshold != null) {
				impressions = GetPlayerPrefsInteger(0, "usage", "frequency", "impressions");
				// With a threshold of 3, the popup is blocked once impressions reaches 3, until
				// the next day-window reset.
				if (impressions >= impressionThreshold.Value) {
					RDDataManager.Log("popup is not displayed because of frequency capping by impression (impressions=" + impressions + ",impressionThreshold=" + impressionThreshold + ")");
					return false;
				}
			}

			float? secondsBetweenImpressions = GetPlayerPrefsFloat("popups", "frequency", "secondsBetweenImpressions");
			// The gap is enforced only when it is configured and a popup has already been shown in
			// this process.
			if (secondsBetweenImpressions != null && lastPopupImpression != null) {
				double diffSeconds = DateTime.Now.Subtract((DateTime) lastPopupImpression).TotalSeconds;
				if (secondsBetweenImpressions != null && diffSeconds < (float) secondsBetweenImpressions) {
					RDDataManager.Log("popup is not displayed because of frequency capping by seconds between impressions (current gap =" + diffSeconds + " threshold=" + secondsBetweenImpressions + ")");
					return false;
				}
			}

			RDDataManager.Log("Show Popup");
			// The counters change only after a successful open. Impressions are counted only while
			// an impression cap is configured.
			if (OpenPopupWithOnlineCheck()) {
				lastPopupImpression = DateTime.Now;
				if (impressionThreshold != null) {
					impressions++;
					SetPlayerPrefsInteger(impressions, "usage", "frequency", "impressions");
				}
				return true;
			}
			return false;
		}

		// **********************************************************************************
		// Usage Events
		// **********************************************************************************
		
		public static void NotifyAboutAppStart(bool pause) 
		{
			if (!Enabled) {
				return;
			}
			
			// A resume (pause false) rechecks the kids button before any ignore logic, so the
			// button stays current even on ignored starts.
			if (!pause) {
				ShouldShowKidsButton();
			}

			if (Application.isEditor) {
				if (pause && IgnoreNextAppPause) {
					IgnoreNextAppPause = false;
					return;
				}
				if (!pause && IgnoreNextAppStart) {
					IgnoreNextAppStart = false;
					return;
				}
			}

			// Pause only records the time. A resume less than 10 seconds later, for example after
			// 4.2 seconds, returns before any counting.
			if (pause) {
				RDDataManager.Log("RDWebManager.NotifyAboutAppStart() saving app pause time");
				lastAppPause = System.DateTime.Now;
			} else {
				if (lastAppPause != null) {
					double diffSeconds = DateTime.Now.Subtract((DateTime) lastAppPause).TotalSeconds;
					if (diffSeconds < 10) {
						RDDataManager.Log("RDWebManager.NotifyAboutAppStart() app was paused for " + diffSeconds.ToString("#0.00") + " seconds => IGNORING the App Start" );
						return;
					} else {
						RDDataManager.Log("RDWebManager.NotifyAboutAppStart() app was paused for " + diffSeconds.ToString("#0.00") + " seconds => proper App Start" );
					}
				} else {
					RDDataManager.Log("RDWebManager.NotifyAboutAppStart() first App Start");
				}
				
				// This runs on every counted start, including the first one.
				UpdateClientBehaviour();

				float? appStartsThreshold = GetPlayerPrefsFloat("popups", "usageEvents", "appStarts");
				float? sessionLengthThreshold = GetPlayerPrefsFloat("popups", "usageEvents", "sessionLength");
				// Both thresholds must exist and sessionLength must not be negative. The start
				// counter is then saved before the check. It keeps growing past the threshold
				// until PopupWasDisplayed(true) sets it back to 0.
				if (appStartsThreshold!= null && sessionLengthThreshold != null && sessionLengthThreshold.Value >= 0) {
					int appStarts = GetPlayerPrefsInteger(0, "usage", "usageEvents", "appStarts");
					appStarts++;
					SetPlayerPrefsInteger(appStarts, "usage", "usageEvents", "appStarts");
						
					RDDataManager.Log("RegisterAppStart: NotifyAboutAppStart() appStarts=" + appStarts + " appStartsThreshold= " + appStartsThreshold + " sessionLength=" + sessionLengthThreshold);
					if (appStartsThreshold != null && appStarts >= appStartsThreshold.Value) {
						// The delay is truncated to whole units, so 30.7 becomes 30.
						int delay = (int) sessionLengthThreshold.Value;
						RDWebManagerAsyncTask.Instance.ShowPopupWithDelay(delay);
					}
				}
			}
		}
		
		public static void PopupWasDisplayed(bool displayed) 
		{
			if (displayed) {
				// A false argument leaves the counter alone, so the next counted start schedules
				// another delayed popup.
				SetPlayerPrefsInteger(0, "usage", "usageEvents", "appStarts");
			}
		}
		
		public static void NotifyAboutGameEvent(GameEvent gameEvent) 
		{
			if (!Enabled) {
				return;
			}
			
			RDDataManager.Log("RDWebManager.NotifyAboutGameEvent(" + gameEvent.ToString() + ")");
			int value = 0;
			
			// A missing counter starts at 0 and becomes 1 for this event.
			int? playerprefsValue = GetPlayerPrefsInteger("usage", "gameEvents", gameEvent.ToString());
			if (playerprefsValue != null) {
				value = (int) playerprefsValue;
			}
			  
			value++;
			
			float threshold = GetThresholdForGameEvent(gameEvent);
			RDDataManager.Log("RDWebManager.RegisterGameEvent(" + gameEvent.ToString() + ")  Threshold Check with amount=" + value + " threshold=" + threshold);
			
			// With no threshold configured (-1), the count is neither checked nor saved. With
			// threshold 5, counts 1 to 4 are saved; at 5 ShowPopup runs and the count is set back
			// to 0 on success, otherwise 5 is saved and the sixth event tries again.
			if (threshold > 0) {
				if (value >= threshold) {
					if (ShowPopup()) {
						value = 0;
					}
				}
				SetPlayerPrefsInteger(value, "usage", "gameEvents", gameEvent.ToString());
			}
		}
		
		private static float GetThresholdForGameEvent(GameEvent gameEvent)
		{
			// The threshold is stored as a float; the default -1 marks it as absent.
			string key = GetKey("popups", "gameEvents", gameEvent.ToString());
			float threshold = -1;
			if (PlayerPrefs.HasKey(key)) {
				threshold = PlayerPrefs.GetFloat(key);
			}
			return threshold;
		}
		
		public static void SetUserType(UserType userType) 
		{
			if (!Enabled) {
				return;
			}
			
			SetPlayerPrefsString(userType.ToString(),"usage", "userSegmentation", "userType");
		}

		// **********************************************************************************
		// News Updates
		// **********************************************************************************		
		private static string _lastNewsUpdateDate = null;
		
		private static void SaveLastNewsUpdateDate() {
			// The pending date is persisted first and then cleared, which turns NewsUpdated false.
			// A null or empty pending date is skipped by the overload.
			SaveLastNewsUpdateDate(_lastNewsUpdateDate);
			_lastNewsUpdateDate = null;
		}
		
		private static void SaveLastNewsUpdateDate(string lastNewsUpdateDate) {
			// save last News Update Date
			if (!string.IsNullOrEmpty(lastNewsUpdateDate)) {
				string lastNewsUpdateDateKey = GetKey("news", "lastNewsUpdateDate");
				PlayerPrefs.SetString(lastNewsUpdateDateKey, lastNewsUpdateDate);
				PlayerPrefs.Save();
			}
		}
		
		public static void CompareLastNewsUpdateDate(string lastNewsUpdateDateString) 
		{
			DateTime lastNewsUpdateDate;
			string format = "yyyy-MM-ddTHH:mm:ss";
			// Both the incoming and the stored dates use this exact invariant format. Unparseable
			// input only logs and changes nothing.
			if (DateTime.TryParseExact(lastNewsUpdateDateString, format, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None, out lastNewsUpdateDate)) {
				RDDataManager.Log("RDWebManagerAsyncTask: lastNewsUpdateDate parsed as " + lastNewsUpdateDate);
				
				string lastNewsUpdateDateKey = GetKey("news", "lastNewsUpdateDate");
				string lastNewsUpdateDateStored = PlayerPrefs.GetString(lastNewsUpdateDateKey, null);
				
				DateTime storedNewsUpdateDate;
				// With no usable stored date, the incoming one is saved as the baseline and no
				// update event fires.
				if (DateTime.TryParseExact(lastNewsUpdateDateStored, format, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None, out storedNewsUpdateDate)) {
					TimeSpan diff = lastNewsUpdateDate.Subtract(storedNewsUpdateDate);
					// Only a strictly later date counts as an update. It is held as pending rather
					// than stored, so the same date is reported again on each call until
					// SaveLastNewsUpdateDate() runs.
					if (diff.TotalSeconds > 0) {
						RDDataManager.Log("News was UPDATED from " + lastNewsUpdateDateStored + " to " + lastNewsUpdateDateString + " with diff=" + diff);
						_lastNewsUpdateDate = lastNewsUpdateDateString;
						if (OnNewsUpdated != null) {
							OnNewsUpdated();
						}
					} else {
						RDDataManager.Log("News was NOT UPDATED from " + lastNewsUpdateDateStored + " to " + lastNewsUpdateDateString + " with diff=" + diff);
					}
				} else {
					RDDataManager.Log("Storing FIRST news update date =" + lastNewsUpdateDateString);
					SaveLastNewsUpdateDate (lastNewsUpdateDateString);
				}
			} else {
				RDDataManager.Log("RDWebManagerAsyncTask: could NOT parsed lastNewsUpdateDate=" + lastNewsUpdateDateString);
			}
		}

		// **********************************************************************************
		// WebManager Async
		// **********************************************************************************
		public static void UpdateClientBehaviour() {
			RDWebManagerAsyncTask.Instance.UpdateClientBehaviour();
		}

		// **********************************************************************************
		// PlayerPrefs
		// **********************************************************************************

		public static string GetKey(params string[] path) 
		{
			// For example, ("popups", "frequency", "days") becomes
			// "RDWebManager_popups_frequency_days". Every helper below builds its key this way.
			return "RDWebManager_" + string.Join("_", path);
		}
		
		private static int GetPlayerPrefsInteger(int defaultValue, params string[] path) 
		{
			// The default is used only when the key is absent, not when it holds 0.
			int? value = GetPlayerPrefsInteger(path);
			if (value != null)
				return (int) value;
			return defaultValue;
		}
		
		/// <summary>
		/// Returns null for a missing key, so callers can tell "not configured" apart from a stored
		/// value.
		/// </summary>
		private static int? GetPlayerPrefsInteger(params string[] path) 
		{
			string key = GetKey(path);
			if (PlayerPrefs.HasKey(key)) {
				return PlayerPrefs.GetInt(key);
			}
			return null;
		}
		
		private static string GetPlayerPrefsString(params string[] path) 
		{
			string key = GetKey(path);
			if (PlayerPrefs.HasKey(key)) {
				return PlayerPrefs.GetString(key);
			}
			return null;
		}

		private static float? GetPlayerPrefsFloat(params string[] path) 
		{
			string key = GetKey(path);
			if (PlayerPrefs.HasKey(key)) {
				return PlayerPrefs.GetFloat(key);
			}
			return null;
		}

		/// <summary>
		/// Each setter saves right away, so counters survive if the process ends before a later
		/// save.
		/// </summary>
		private static void SetPlayerPrefsInteger(int integer, params string[] path) 
		{
			string key = GetKey(path);
			PlayerPrefs.SetInt(key, integer);
			PlayerPrefs.Save();
		}
		
		private static void SetPlayerPrefsString(string text, params string[] path) 
		{
			string key = GetKey(path);
			PlayerPrefs.SetString(key, text);
			PlayerPrefs.Save();
		}
	}
}
