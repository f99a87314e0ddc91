/*
 * Opens a store search page once the child protection dialog succeeds, choosing the link by
 * SetAppVersion.s_forwardUrl. A coroutine shows the banner's renderer, its collider and its first
 * child's renderer one frame after it starts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class PromoBanner : MonoBehaviour 
{
	public bool m_debugShow = false;

	public void UpdateClicked()
	{
		GameObject childProtectObject = GameObject.FindGameObjectWithTag("ChildProtectGUI");

		if (childProtectObject != null)
		{
			ChildProtection cp = childProtectObject.GetComponent<ChildProtection>();
			if (cp != null)
			{
				SoundManager.PlayClickSound(SoundManager.ClickSound.Default);

				Action<bool> action = null;
				string url = null;

				if(SetAppVersion.s_forwardUrl == SetAppVersion.ForwardURL.RV_Android_Amazon)
				{
					url = "amzn://apps/android?s=Garroza+Digital+GmbH";
				}
				else
				{
					url = "market://search?q=pub:Garroza+Digital+GmbH";
				}

				// The callback captures the chosen URL and opens it only when
				// ShowChildProtectDialog reports success.
				action = (bool success) => {
					
					if(!success)
						return;

					Application.OpenURL(url);
				};
				cp.ShowChildProtectDialog(action);
			}
		}
	}

	private void Start()
	{
	}

	private IEnumerator WaitForUpdateCheck()
	{
		yield return null;
		
		renderer.enabled = true;
		collider.enabled = true;
		
		try
		{
			transform.GetChild(0).GetComponent<Renderer>().enabled = true;
		}
		catch
		{}
	}
}
