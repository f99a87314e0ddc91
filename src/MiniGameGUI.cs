/*
 * Base for the mini-game HUD: it shows the tutorial task, drives the banner slider of
 * MiniGameManager.GUIGroup, and places icon and shadow objects into that group's slots. Subclasses
 * supply InitializeCustom, which must create the icon lists and load the prefab before any icon is
 * added. A static table of element IDs and icon indices is replayed as icons when shadows are
 * added and cleared when any GUI is disabled.
 */
using UnityEngine;
using System.Collections; 
using System.Collections.Generic;

public abstract class MiniGameGUI : MonoBehaviour
{
	/// <summary>
	/// Shared by every GUI instance; keys are element IDs and values are icon texture indices.
	/// </summary>
	static Dictionary<int, int> s_elementIDiconIndexDict;

	//interface
	public bool m_taskVisible;
	public bool m_progressVisible;
	public string m_tutorialStringID;
	public string m_iconShadowTexturePath = "Textures/minigame_item_background";
	
	public Texture2D m_tutorialIllustration;
	
	public float m_overrideSliderRange;							// size of gui banner slider
	public Texture2D[] m_icons;
	public Texture2D[] m_previewIcons;
	
	protected abstract string ResourcePathTask { get;}
	protected abstract string ResourcePathProgress { get;}
	protected abstract void InitializeCustom();
	
	//internal
	protected List<GameObject> m_iconInstances;
	protected List<GameObject> m_iconShadowInstances;
	protected GameObject m_iconPrefab;
	protected Texture2D m_iconShadowTexture;
	
	private GameObject m_taskGroup;
	private GameObject m_progressGroup;
	private bool m_initialized = false;
	private bool m_tasksShown = false;
	private Dictionary<int, int> m_iconPositionIndexTable;
	
	public static void AddIconAndElementID(int elementID, int iconIndex)
	{
		if (s_elementIDiconIndexDict == null)
		{
			s_elementIDiconIndexDict = new Dictionary<int, int>();
		}
		// Dictionary.Add throws on a duplicate element ID until OnDisable clears the table.
		s_elementIDiconIndexDict.Add(elementID, iconIndex);
	}
	
	public void Initialize()
	{
		if(!m_initialized)
		{
			m_taskVisible = false;
			m_progressVisible = false;
			HideProgress();
			HideTask();
			InitializeCustom();
		}
		
		// Set after the check, so only the first call runs InitializeCustom; OnDisable does not
		// reset it.
		m_initialized = true;
	}
	
	public void ShowProgress()
	{
		MiniGameManager.SetGUIBannerOffset(m_overrideSliderRange);
		MiniGameManager.GUIGroup.m_guiSlider.ActivateSlider();
		MiniGameManager.GUIGroup.m_guiSlider.EnableGUI(true);
	}
	
	public void HideProgress()
	{
		MiniGameManager.SetGUIBannerOffset(m_overrideSliderRange);
		MiniGameManager.GUIGroup.m_guiSlider.DeactivateSlider();
		MiniGameManager.GUIGroup.m_guiSlider.DisableGUI(false);
	}
	
	public void ShowTask()
	{
		if (!m_tasksShown)
		{
			TutorialManager.ShowMiniGameTutorial(m_tutorialIllustration, m_tutorialStringID);
		}
		m_tasksShown = true;
	}
	
	public void HideTask()
	{
		TutorialManager.UserCancelledTutorial();
	}
	
	public virtual void SetProgress(int progressIndex, int iconIndex)
	{
		Debug.Log("not implemented...... ");
	}
	
	public void BounceIcons()
	{
		StartCoroutine(BounceIconSequence());
	}
	
	public void AddIconShadows (int max)
	{
		if(m_iconShadowTexture == null)
		{
			 m_iconShadowTexture = Resources.Load(m_iconShadowTexturePath, typeof(Texture2D)) as Texture2D; 
		}
		
		if(m_iconShadowTexture == null)
		{
			Debug.LogError("Unable to load shadow texture... HOGUI / AddiCOnShadows");
			return;
		}
		
		// Adds one shadow per slot from 0 to max - 1, so max must not exceed the slot count.
		// Shadows sit 0.1 in local z from icons at zero.
		for(int i = 0; i < max; i++)
		{
			GameObject icon = GameObject.Instantiate(m_iconPrefab) as GameObject;
			icon.renderer.material.mainTexture = m_iconShadowTexture;
			icon.transform.parent = MiniGameManager.GUIGroup.m_iconSlots[i].transform;
			icon.transform.localPosition = new Vector3(0,0,0.1f);
			icon.transform.localRotation = Quaternion.identity;
			icon.transform.localScale = Vector3.one*2.6f;
			m_iconShadowInstances.Add(icon);
		}
		
		if (s_elementIDiconIndexDict == null)
		{
			Debug.Log("No default icons found. Will use empty boxes in GUI.");
		}
		else
		{
			// Registered element IDs are used as icon position indices here.
			foreach (KeyValuePair<int, int> pair in s_elementIDiconIndexDict)
			{
				UpdateIcon(pair.Key, pair.Value);
			}
		}
	}
	
	private IEnumerator BounceIconSequence()
	{
		yield return new WaitForSeconds(0.5f);
		
		// Example: 4 icons give 0.5 / 5 = 0.1 s between bounces. Null entries are skipped without
		// a wait.
		float waitTime = 0.5f / (m_iconInstances.Count + 1);
		foreach(GameObject go in m_iconInstances)
		{
			if (go != null)
			{
				SimpleAnimations.Bounce(go.transform, 0.5f, 2);
				yield return new WaitForSeconds(waitTime);
			}
		}
	}
	
	protected void UpdateIcon(int iconPositionIndex, int iconTextureIndex)
	{
		if(iconTextureIndex < 0 || iconTextureIndex >= m_icons.Length)
		{
			Debug.LogError("iconIndex out of range... check MiniGame window for icon selection!");
			iconTextureIndex = 0;
		}
		
		if(m_iconPositionIndexTable == null)
		{
			m_iconPositionIndexTable = new Dictionary<int, int>();
		}
		
		bool usePreviewIcon = false;
		// Only a position's first appearance creates an icon, and it shows the preview texture at
		// the same index when preview icons exist. Later updates of that position switch to the
		// regular icon.
		if(!m_iconPositionIndexTable.ContainsKey(iconPositionIndex))
		{
			AddIcon(iconPositionIndex, iconTextureIndex);
			
			if(m_previewIcons != null && m_previewIcons.Length > 0)
			{
				usePreviewIcon = true;
			}
		}

		SimpleAnimations.PloppIn(m_iconInstances[m_iconPositionIndexTable[iconPositionIndex]].transform, 0.25f);
		
		m_iconInstances[m_iconPositionIndexTable[iconPositionIndex]].renderer.material.mainTexture = 
			usePreviewIcon ? m_previewIcons[iconTextureIndex] : m_icons[iconTextureIndex];
	}
	
	protected void AddIcon(int iconPositionIndex, int iconTextureIndex)
	{
		GameObject icon = GameObject.Instantiate(m_iconPrefab) as GameObject;
		icon.renderer.material.mainTexture = m_icons[iconTextureIndex];
		// The slot is picked by the current icon count, not the position index, so the third
		// distinct position lands in slot 2 whatever its value.
		icon.transform.parent = MiniGameManager.GUIGroup.m_iconSlots[m_iconInstances.Count].transform;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localRotation = Quaternion.identity;
		icon.transform.localScale = Vector3.one*2.6f;
		
		// Mapped before the add, so the stored value equals the new icon's list index.
		m_iconPositionIndexTable.Add(iconPositionIndex, m_iconInstances.Count);
		m_iconInstances.Add(icon);
	}
	
	void OnDisable()
	{
		// Clears the table shared by all GUIs, then destroys this GUI's icons and shadows and
		// empties its lists and map, so a later enable starts with no icons.
		if (s_elementIDiconIndexDict != null)
		{
			s_elementIDiconIndexDict.Clear();
		}
		
		StopAllCoroutines();
		
		if (m_iconInstances != null)
		{
			for (int i = 0; i < m_iconInstances.Count; i ++)
			{
				GameObject.Destroy(m_iconInstances[i]);
			}
		}
		
		if (m_iconShadowInstances != null)
		{
			for (int i = 0; i < m_iconShadowInstances.Count; i ++)
			{
				GameObject.Destroy(m_iconShadowInstances[i]);
			}
		}
		
		if (m_iconInstances != null)
		{
			m_iconInstances.Clear();
		}
		
		if (m_iconShadowInstances != null)
		{
			m_iconShadowInstances.Clear();
		}
		
		if (m_iconPositionIndexTable != null)
		{
			m_iconPositionIndexTable.Clear();
		}
	}
}
