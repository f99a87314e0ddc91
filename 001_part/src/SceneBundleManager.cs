using UnityEngine;
using System.Collections;

public class SceneBundleManager : MonoBehaviour
{
	private static SceneBundleManager s_instance;

	public static SceneBundleManager GetInstance { get { return s_instance; } }
	public static bool PreloadingDone { get { return true; } }
	public static float PreloadProgress { get { return 1f; } }

	public static void PreloadAssets() { }
	public static void EnableAssets(float delay, bool unloadUnused) { }
	public static void DisableAssets(float delay) { }
	public static void UnloadAllAuxBundles() { }
	public static void UnloadGameBundle(MiniGamePlaceholder placeholder) { }
	public static void UnloadGameBundle(MiniGamePlaceholder placeholder, float delay) { }

	IEnumerator LoadGameAsset(MiniGamePlaceholder placeholder) { yield break; }
}
