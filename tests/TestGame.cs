using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts every test from a fresh engine and fresh script statics, with the example's scenes.
public static class TestGame
{
	private static List<KeyValuePair<FieldInfo, object>> s_statics;

	public static void Fresh()
	{
		RestoreStatics();
		Engine.Reset();
		Engine.Output = null;
		Engine.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".prefs");
		Screen.SetResolution(Scenes.c_screenWidth, Scenes.c_screenHeight, true);
		Scenes.Register();
	}

	// Loads the preloader and runs until the map is shown and takes input.
	public static void Boot()
	{
		Fresh();
		Engine.LoadScene(0);
		Engine.RunSeconds(10f);
	}

	public static bool Logged(string text) { return Engine.Lines.Exists(l => l.Contains(text)); }
	public static int Count(string text) { return Engine.Lines.FindAll(l => l.Contains(text)).Count; }

	public static T Find<T>(string objectName) where T : Component
	{
		GameObject go = Engine.FindGameObject(objectName);
		return go != null ? go.GetComponent<T>() : null;
	}

	// The scripts keep singletons and flags in static fields; each test starts from their first values.
	private static void RestoreStatics()
	{
		List<FieldInfo> fields = new List<FieldInfo>();
		foreach (Assembly a in new[] { typeof(GameManager).Assembly, typeof(Scenes).Assembly })
			foreach (Type t in a.GetTypes())
			{
				if (t.ContainsGenericParameters) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) fields.Add(f);
			}
		if (s_statics == null)
		{
			s_statics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (FieldInfo f in fields) s_statics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
			return;
		}
		foreach (KeyValuePair<FieldInfo, object> e in s_statics) e.Key.SetValue(null, e.Value);
	}
}
