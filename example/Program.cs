// The host program: plays Unity's part for the game's scripts. It registers the scenes and
// bundles (built in code, see Scenes.cs), loads scene 0, steps frames and reads commands, one a
// line, from standard input. Every log line and engine effect is printed as it happens.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	private const string c_usage = "options: --lang LANGUAGE --platform PLATFORM --screen WxH --prefs FILE --storage FOLDER --editor\n" +
		"commands: wait SECONDS | click X Y | drag X1 Y1 X2 Y2 | touch AX1 AY1 BX1 BY1 AX2 AY2 BX2 BY2 | key NAME |\n" +
		"          send OBJECT METHOD [ARG] | inspect OBJECT | gui | promo | quit";

	public static int Main(string[] args)
	{
		Engine.Reset();
		Engine.PlayerPrefsPath = "playerprefs.txt";
		for (int i = 0; i + 1 < args.Length || (i < args.Length && args[i] == "--editor"); i += 2)
		{
			switch (args[i])
			{
				case "--lang": Host.SystemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[i + 1], true); break;
				case "--platform": Host.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true); break;
				case "--screen":
					string[] wh = args[i + 1].Split('x');
					Screen.SetResolution(int.Parse(wh[0]), int.Parse(wh[1]), true);
					break;
				case "--prefs": Engine.PlayerPrefsPath = args[i + 1]; break;
				case "--storage": Engine.ExpansionStoragePath = args[i + 1]; break;
				case "--editor": Host.IsEditor = true; i--; break;
				default: Console.WriteLine(c_usage); return 2;
			}
		}
		Scenes.Register();
		Engine.LoadScene(0);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try
			{
				Run(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				Console.WriteLine("command failed: " + e.Message + "\n" + c_usage);
			}
		}
		if (!Engine.QuitRequested) Application.Quit();
		return 0;
	}

	private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static void Run(string[] c)
	{
		switch (c[0])
		{
			case "wait": Engine.RunSeconds(F(c[1])); break;
			case "click": Host.Click(F(c[1]), F(c[2])); break;
			case "drag": Host.Drag(F(c[1]), F(c[2]), F(c[3]), F(c[4])); break;
			case "touch": Host.Pinch(new Vector2(F(c[1]), F(c[2])), new Vector2(F(c[3]), F(c[4])), new Vector2(F(c[5]), F(c[6])), new Vector2(F(c[7]), F(c[8]))); break;
			case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), c[1], true)); break;
			case "send": Send(c[1], c[2], c.Length > 3 ? string.Join(" ", c, 3, c.Length - 3) : null); break;
			case "inspect": Console.WriteLine(Inspect(string.Join(" ", c, 1, c.Length - 1))); break;
			case "gui":
				foreach (string g in GUI.LastFrame) Console.WriteLine("  " + g);
				break;
			case "promo": RenmeRiaExample.Run(); break;
			case "quit": Application.Quit(); break;
			default: throw new ArgumentException("unknown command " + c[0]);
		}
	}

	// What a UI button does: a message to the named object.
	public static void Send(string objectName, string method, string arg)
	{
		GameObject go = Engine.FindGameObject(objectName);
		if (go == null) throw new ArgumentException("no object " + objectName);
		if (arg == null) go.SendMessage(method);
		else
		{
			int i;
			float f;
			if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) go.SendMessage(method, i);
			else if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) go.SendMessage(method, f);
			else go.SendMessage(method, arg);
		}
	}

	// The object's active state, position and its components' public values.
	public static string Inspect(string objectName)
	{
		GameObject go = Engine.FindGameObject(objectName);
		if (go == null) return objectName + ": not found";
		StringBuilder sb = new StringBuilder();
		sb.Append(go.name).Append(" active=").Append(go.activeInHierarchy).Append(" position=").Append(go.transform.position.ToString("0.00"));
		foreach (Component comp in go.GetComponents(typeof(Component)))
		{
			if (comp is Transform) continue;
			sb.Append("\n  ").Append(comp.GetType().Name).Append(':');
			for (Type t = comp.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					sb.Append(' ').Append(f.Name).Append('=').Append(Show(f.GetValue(comp)));
				if (t.Assembly == typeof(Engine).Assembly) continue;
				foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (p.GetIndexParameters().Length > 0 || !p.CanRead) continue;
					object v;
					try { v = p.GetValue(comp); }
					catch (Exception) { continue; }
					sb.Append(' ').Append(p.Name).Append('=').Append(Show(v));
				}
			}
			if (comp is Behaviour) sb.Append(" enabled=").Append(((Behaviour)comp).enabled);
		}
		return sb.ToString();
	}

	private static string Show(object v)
	{
		if (v is UnityEngine.Object) return (UnityEngine.Object)v == null ? "null" : ((UnityEngine.Object)v).name;
		if (v == null) return "null";
		if (v is string) return "\"" + v + "\"";
		if (v is float) return ((float)v).ToString("0.###", CultureInfo.InvariantCulture);
		if (v is Array)
		{
			StringBuilder sb = new StringBuilder("[");
			foreach (object e in (Array)v) sb.Append(sb.Length > 1 ? ", " : string.Empty).Append(Show(e));
			return sb.Append(']').ToString();
		}
		return Convert.ToString(v, CultureInfo.InvariantCulture);
	}
}
