using UnityEngine;

/// <summary>
/// Native hooks. No URL can be opened, no installed apps are reported, and clearing the
/// cache does nothing.
/// </summary>
public static class RDNativeBindings  {
	public static bool CanOpenURL(string url) {
		return false;
	}
	
	
	public static string CheckInstalledApps(string appids) {
		return string.Empty;
	}
	
	public static void EmptyWebViewCache() {		
	}
}
