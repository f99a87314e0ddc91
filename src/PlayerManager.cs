using UnityEngine;

public class PlayerManager
{
	private static PlayerManager s_instance;

	public static PlayerManager GetInstance
	{
		get
		{
			if (s_instance == null)
				s_instance = new PlayerManager();
			return s_instance;
		}
	}

	public static LocaLanguage DeviceLanguage
	{
		get { return LanguageConverter.System2Loca(Application.systemLanguage); }
	}

	/// <summary>
	/// Remembers in the prefs that the stage was visited at least once.
	/// </summary>
	public void SetStageVisited(string stageName)
	{
		PlayerPrefs.SetInt("StageVisited_" + stageName, 1);
		PlayerPrefs.Save();
	}
}
