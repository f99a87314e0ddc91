/*
 * A scene singleton loads and unloads two kinds of asset bundles. PreloadAssets starts a coroutine
 * that opens the current stage's group bundles one per frame and instantiates each main asset
 * under the stage. It publishes its state through the static PreloadingDone and PreloadProgress.
 * EnableAssets and DisableAssets toggle those instances after a delay, and UnloadAllAuxBundles
 * destroys them and frees their bundles. Minigame bundles are kept per placeholder: the loader
 * instantiates under the placeholder, marks it loaded and starts its MiniGame, while
 * UnloadGameBundle removes the entry at once and frees it after a delay. Every static entry point
 * goes through s_instance, so the object must have run Awake first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads the extra asset bundles of the current stage (one per frame, under the stage root) and
/// the bundle of a started minigame, and unloads them again.
/// </summary>
public class SceneBundleManager : MonoBehaviour
{
	private class LoadedBundle
	{
		/// <summary>
		/// The bundle is never null in a stored entry, but the instance is null when the main asset
		/// is not a GameObject.
		/// </summary>
		public AssetBundle m_bundle;
		public GameObject m_instance;
	}

	private static SceneBundleManager s_instance;
	/// <summary>
	/// These start as done and full, so code waiting on a preload does not block when no preload
	/// was ever started.
	/// </summary>
	private static bool s_preloadingDone = true;
	private static float s_preloadProgress = 1f;

	// per stage name, the aux bundle base names
	public AssetGroup[] m_stageAssets;

	/// <summary>
	/// Keyed by group name, which FindGroup matched to the stage object's name, so lookups through
	/// CurrentStageName find the same list.
	/// </summary>
	private Dictionary<string, List<LoadedBundle>> m_auxBundles = new Dictionary<string, List<LoadedBundle>>();
	private Dictionary<MiniGamePlaceholder, LoadedBundle> m_gameBundles = new Dictionary<MiniGamePlaceholder, LoadedBundle>();

	public static SceneBundleManager GetInstance { get { return s_instance; } }
	public static bool PreloadingDone { get { return s_preloadingDone; } }
	public static float PreloadProgress { get { return s_preloadProgress; } }

	void Awake()
	{
		s_instance = this;
	}

	public static void PreloadAssets()
	{
		Stage stage = GameManager.GetInstance.GetCurrentStage;
		string stageName = stage.gameObject.name;
		AssetGroup group = s_instance.FindGroup(stageName);
		// A stage without bundles, or one whose list is already registered, is not loaded again.
		if (group == null || group.m_bundleNames.Length == 0 || s_instance.m_auxBundles.ContainsKey(stageName))
		{
			s_preloadingDone = true;
			s_preloadProgress = 1f;
			return;
		}
		s_preloadingDone = false;
		s_preloadProgress = 0f;
		s_instance.StartCoroutine(s_instance.PreloadSequence(stage, group));
	}

	IEnumerator PreloadSequence(Stage stage, AssetGroup group)
	{
		List<LoadedBundle> loaded = new List<LoadedBundle>();
		// StartCoroutine runs this part before the first yield, so the list is registered at once.
		// It fills as the bundles load, and a toggle during preload reaches only the instances
		// already in it.
		m_auxBundles[group.m_name] = loaded;
		for (int i = 0; i < group.m_bundleNames.Length; i++)
		{
			// The yield comes before each load, so the work spreads over frames. With three names
			// the progress reads 1/3, 2/3 and 1 on three successive frames.
			yield return null;
			AssetBundle bundle = AssetBundle.CreateFromFile(group.m_bundleNames[i] + "_" + GameManager.AssetBundleQualityLevel);
			// A bundle that fails to open is skipped but still advances the progress.
			if (bundle != null)
			{
				LoadedBundle entry = new LoadedBundle();
				entry.m_bundle = bundle;
				GameObject asset = bundle.mainAsset as GameObject;
				if (asset != null && stage != null)
				{
					entry.m_instance = (GameObject)Instantiate(asset);
					// Parented to the stage, so it moves with it.
					entry.m_instance.transform.parent = stage.transform;
				}
				loaded.Add(entry);
			}
			s_preloadProgress = (float)(i + 1) / group.m_bundleNames.Length;
		}
		s_preloadingDone = true;
	}

	public static void EnableAssets(float delay, bool unloadUnused)
	{
		// The stage name is taken when the call is made, not when the delay ends.
		s_instance.StartCoroutine(s_instance.SetAssetsActive(CurrentStageName(), true, delay, unloadUnused));
	}

	public static void DisableAssets(float delay)
	{
		s_instance.StartCoroutine(s_instance.SetAssetsActive(CurrentStageName(), false, delay, false));
	}

	IEnumerator SetAssetsActive(string stageName, bool active, float delay, bool unloadUnused)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);
		List<LoadedBundle> loaded;
		if (m_auxBundles.TryGetValue(stageName, out loaded))
		{
			foreach (LoadedBundle entry in loaded)
			{
				if (entry.m_instance != null)
					entry.m_instance.SetActive(active);
			}
		}
		// UnloadUnusedAssets runs even when the stage has no registered list.
		if (unloadUnused)
			Resources.UnloadUnusedAssets();
	}

	public static void UnloadAllAuxBundles()
	{
		foreach (List<LoadedBundle> loaded in s_instance.m_auxBundles.Values)
		{
			foreach (LoadedBundle entry in loaded)
				Unload(entry);
		}
		// After the clear, a later PreloadAssets for the same stage loads its bundles again.
		s_instance.m_auxBundles.Clear();
	}

	public static void UnloadGameBundle(MiniGamePlaceholder placeholder)
	{
		UnloadGameBundle(placeholder, 0f);
	}

	public static void UnloadGameBundle(MiniGamePlaceholder placeholder, float delay)
	{
		LoadedBundle entry;
		if (s_instance.m_gameBundles.TryGetValue(placeholder, out entry))
		{
			// Taken out now, so a game started again during the delay keeps its new bundle.
			s_instance.m_gameBundles.Remove(placeholder);
			s_instance.StartCoroutine(s_instance.UnloadGameSequence(placeholder, entry, delay));
		}
	}

	IEnumerator UnloadGameSequence(MiniGamePlaceholder placeholder, LoadedBundle entry, float delay)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);
		Unload(entry);
		// m_isLoaded is cleared only if no new bundle was registered for the placeholder during
		// the delay.
		if (placeholder != null && !m_gameBundles.ContainsKey(placeholder))
			placeholder.m_isLoaded = false;
	}

	IEnumerator LoadGameAsset(MiniGamePlaceholder placeholder)
	{
		string bundleName = placeholder.m_contentAssetBundleName;
		// A non-negative index picks a name from the bundle group; unlike the stage bundles, the
		// name gets no quality suffix.
		if (placeholder.m_gameBundleIndex >= 0)
			bundleName = placeholder.m_contentAssetBundleGroup.m_bundleNames[placeholder.m_gameBundleIndex];

		AssetBundle bundle = AssetBundle.CreateFromFile(bundleName);
		GameObject asset = bundle != null ? bundle.mainAsset as GameObject : null;
		if (asset == null)
		{
			Debug.LogError("Minigame bundle missing or empty: " + bundleName, placeholder);
			yield break;
		}
		LoadedBundle entry = new LoadedBundle();
		entry.m_bundle = bundle;
		entry.m_instance = (GameObject)Instantiate(asset, placeholder.transform.position, placeholder.transform.rotation);
		entry.m_instance.transform.parent = placeholder.transform;
		m_gameBundles[placeholder] = entry;

		yield return null;
		// The placeholder counts as loaded from the frame after instantiation, even if the bundle
		// then proves to hold no MiniGame.
		placeholder.m_isLoaded = true;

		MiniGame game = entry.m_instance.GetComponentInChildren<MiniGame>();
		if (game == null)
		{
			Debug.LogError("No MiniGame found in bundle: " + bundleName, placeholder);
			yield break;
		}
		game.StartGame();
	}

	private AssetGroup FindGroup(string stageName)
	{
		foreach (AssetGroup group in m_stageAssets)
		{
			// The first group whose name matches exactly is used.
			if (group.m_name == stageName)
				return group;
		}
		return null;
	}

	private static string CurrentStageName()
	{
		return GameManager.GetInstance.GetCurrentStage.gameObject.name;
	}

	private static void Unload(LoadedBundle entry)
	{
		if (entry.m_instance != null)
			Destroy(entry.m_instance);
		// Unload(true) also frees every asset already loaded from the bundle; Destroy takes effect
		// at the end of the frame.
		if (entry.m_bundle != null)
			entry.m_bundle.Unload(true);
	}
}
