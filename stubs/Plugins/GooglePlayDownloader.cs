// Plugin stand-in for the store's expansion-file downloader: the storage folder is a setting
// (Engine.ExpansionStoragePath) and the download request is only logged.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() { return Application.platform == RuntimePlatform.Android; }

	public static string GetExpansionFilePath() { return Engine.ExpansionStoragePath; }

	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (expansionFilePath == null || !Directory.Exists(expansionFilePath))
			return null;
		string[] files = Directory.GetFiles(expansionFilePath, "main.*.obb");
		return files.Length > 0 ? Path.GetFullPath(files[0]) : null;
	}

	public static void FetchOBB() { Engine.Effect("expansion file download requested"); }
}
