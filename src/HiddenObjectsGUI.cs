/*
 * Hidden-object variant of MiniGameGUI: its setup creates the icon and shadow lists and loads the
 * icon prefab, and each progress report places or refreshes one icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class HiddenObjectsGUI : MiniGameGUI
{
	protected override string ResourcePathProgress{
		get{return "Prefabs/MiniGameHiddenObjectProgress";}
	}
	
	protected override string ResourcePathTask{
		get{return "Prefabs/MiniGameHiddenObjectTask";}
	}
	
	protected override void InitializeCustom()
	{
		m_iconInstances = new List<GameObject>();
		m_iconShadowInstances = new List<GameObject>();
		m_iconPrefab = Resources.Load("Prefabs/MiniGameGUIIcon",typeof(GameObject)) as GameObject;
		if(m_iconPrefab == null)
		{
			Debug.LogError("iconPrefab not loaded!!");
		}
	}
	
	public override void SetProgress(int progressIndex, int iconIndex)
	{
		// Initialize does its setup only once, so progress can arrive before any explicit setup.
		Initialize();
		
		UpdateIcon(progressIndex, iconIndex);
	}
}
