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

	public void SetStageVisited(string stageName) { }
}
