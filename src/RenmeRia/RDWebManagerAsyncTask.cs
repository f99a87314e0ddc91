/*
 * A single coroutine host, found in the loaded scenes or created on first use, runs two background
 * jobs. One downloads the client behaviour JSON and writes every leaf value into PlayerPrefs under
 * a key built by RDWebManager.GetKey from its property path. It then saves the prefs once and
 * hands the news update date to RDWebManager.CompareLastNewsUpdateDate. The other job waits a
 * number of seconds, asks RDWebManager to show its popup and reports whether it was displayed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace RenmeRia
{
	public class RDWebManagerAsyncTask : MonoBehaviour
	{
		private static RDWebManagerAsyncTask s_instance;

		public static RDWebManagerAsyncTask Instance
		{
			get
			{
				if (s_instance == null) {
					s_instance = FindObjectOfType<RDWebManagerAsyncTask>();
				}
				if (s_instance == null) {
					GameObject go = new GameObject("RDWebManagerAsyncTask");
					// The object survives scene loads, so coroutines running on it are not cut off
					// by a scene change.
					DontDestroyOnLoad(go);
					s_instance = go.AddComponent<RDWebManagerAsyncTask>();
				}
				return s_instance;
			}
		}

		public void UpdateClientBehaviour()
		{
			StartCoroutine(DownloadClientBehaviour());
		}

		public void ShowPopupWithDelay(int seconds)
		{
			StartCoroutine(ShowPopupAfter(seconds));
		}

		private IEnumerator ShowPopupAfter(int seconds)
		{
			// WaitForSeconds counts scaled game time, so a zero Time.timeScale holds the popup
			// back.
			yield return new WaitForSeconds(seconds);
			bool displayed = RDWebManager.ShowPopup();
			RDWebManager.PopupWasDisplayed(displayed);
		}

		private IEnumerator DownloadClientBehaviour()
		{
			WWW www = new WWW(RDWebManager.GetURL("/services/clientbehaviour/clientbehaviour_v1.json", RDWebManager.AppID, string.Empty));
			yield return www;
			// On a download error nothing is stored, saved or compared.
			if (!string.IsNullOrEmpty(www.error)) {
				RDDataManager.Log("RDWebManagerAsyncTask: client behaviour download failed: " + www.error);
				yield break;
			}

			string lastNewsUpdateDate = null;
			// The date is copied out as a string inside the using block, because a JsonElement
			// cannot be read once its document is disposed.
			using (JsonDocument doc = JsonDocument.Parse(www.text)) {
				StoreLeaves(doc.RootElement, new List<string>());
				JsonElement news, date;
				if (doc.RootElement.TryGetProperty("news", out news) && news.TryGetProperty("lastNewsUpdateDate", out date)) {
					// ToString returns the value itself for a JSON string and the raw JSON text
					// for any other kind.
					lastNewsUpdateDate = date.ToString();
				}
			}
			// One Save after all the Set calls writes the whole batch to disk together.
			PlayerPrefs.Save();
			RDDataManager.Log("RDWebManagerAsyncTask: client behaviour stored");

			if (lastNewsUpdateDate != null) {
				RDWebManager.CompareLastNewsUpdateDate(lastNewsUpdateDate);
			}
		}

		// {"popups":{"frequency":{"days":7}}} is stored as float "RDWebManager_popups_frequency_days".
		private static void StoreLeaves(JsonElement element, List<string> path)
		{
			string key = RDWebManager.GetKey(path.ToArray());
			// A JSON null matches no case, so any value stored earlier under that key stays as it
			// was.
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				foreach (JsonProperty property in element.EnumerateObject()) {
					// The news date is stored by CompareLastNewsUpdateDate itself.
					if (path.Count == 1 && path[0] == "news" && property.Name == "lastNewsUpdateDate") {
						continue;
					}
					// The same path list is shared through the whole recursion. Each name is
					// pushed before the call and popped after it, so for {"a":{"b":1,"c":2}} the
					// paths are [a,b] and then [a,c].
					path.Add(property.Name);
					StoreLeaves(property.Value, path);
					path.RemoveAt(path.Count - 1);
				}
				break;
			case JsonValueKind.String:
				PlayerPrefs.SetString(key, element.GetString());
				break;
			case JsonValueKind.Number:
				// Integers are stored as floats too, so readers use GetFloat, and 7 comes back as
				// 7.0.
				PlayerPrefs.SetFloat(key, element.GetSingle());
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				// Booleans are stored as the strings "true" and "false", not as ints.
				PlayerPrefs.SetString(key, element.ValueKind == JsonValueKind.True ? "true" : "false");
				break;
			case JsonValueKind.Array:
				// The readers test membership with Contains on the joined list.
				List<string> items = new List<string>();
				foreach (JsonElement item in element.EnumerateArray()) {
					items.Add(item.ToString());
				}
				// For example, ["x","y",3] is stored as "x,y,3".
				PlayerPrefs.SetString(key, string.Join(",", items.ToArray()));
				break;
			}
		}
	}
}
