using UnityEngine;
using System.Collections;

/// <summary>
/// Boot scene that makes sure the main expansion file exists on Android before loading scene 1.
/// </summary>
public class PreloaderScene : MonoBehaviour 
{
	[SerializeField]
	// Use this to deactivate the OBB-Check via a serialized field
	// Usefull for testing/debugging
	private bool m_googlePlayOBBCheck = true;

	// Status codes of current obb download state
	enum ExpansionStatus
	{
		INITIAL = 0,
		NO_ANDROID_DEVICE = 1,
		NO_STORAGE = 2,
		EXTERNAL_DOWNLOAD = 3,
		READY = 4,
		FAILED = 5,
	}
	
	private ExpansionStatus m_status;

	private int m_retryCount;

	private bool m_success;
	
	
	private IEnumerator Start() 
	{
		if(m_googlePlayOBBCheck)
		{
			m_retryCount = 0;
			m_success = false;

			// Off Android there is no expansion file to check, so the game loads at once.
			if(!GooglePlayDownloader.RunningOnAndroid()) //no android device, just load the game
			{
				m_status = ExpansionStatus.NO_ANDROID_DEVICE;
				Application.LoadLevel(1);
				yield break;
			}
			
			string expPath = GooglePlayDownloader.GetExpansionFilePath();
	        // A null path means there is no external storage; the status stays NO_STORAGE, OnGUI
	        // shows the message, and loading still goes ahead below.
	        if (expPath == null) //no storage
	        {
	        	m_status = ExpansionStatus.NO_STORAGE;
			} 
	        else // ready to check
	        {
				m_status = ExpansionStatus.EXTERNAL_DOWNLOAD;
	        	
				string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				// Polls every 0.5 s, asking for the file each time it is still missing.
				while(mainPath == null) //there is no obb file on device
				{
					// Once six requests have failed the app is asked to quit; Application.Quit
					// does not end this coroutine on its own, so it ends here.
					if(m_retryCount > 5) // if we retried too many times, exit
					{
						Application.Quit();
						yield break;
					}
					
					yield return new WaitForSeconds(0.5f);
					mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
					if(mainPath == null) // if obb doesn't exist, ask for it
					{
						m_retryCount++;
						GooglePlayDownloader.FetchOBB();
					}
				}
				
				m_success = mainPath != null;

	        	m_status = ExpansionStatus.READY;

			}
		}
		
		Application.LoadLevel(1);
	}
	
	private void OnGUI()
	{
		switch(m_status)
		{
		case ExpansionStatus.NO_STORAGE:
			GUI.Label(new Rect(10.0f, 10.0f, Screen.width - 10.0f, 20.0f), "External storage is not available!"); //can't help you since there is no external storage
			break;
			
		case ExpansionStatus.FAILED:
			GUI.Label(new Rect(10.0f, 10.0f, Screen.width - 10.0f, 20.0f), 
			          "Download failed for unknown reason, please retry, reinstall or contact support!"); //didn't work at all

			break;
		}
	}
}
