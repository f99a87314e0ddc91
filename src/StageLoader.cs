/*
 * LoadStage hands back a LoadFeedback at once; callers poll its status, which is success straight
 * away for a known root, or is set later by the LoadSequence coroutine. That coroutine loads the
 * scene additively and records the Stage object named like the scene as its root. SwitchStage
 * needs such a recorded root, hides or destroys the current one, shows the new one and registers
 * its Stage with the GameManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads stage scenes additively and swaps the shown stage root. The menu root is kept
/// (inactive) while a stage is shown; an ingame stage root is destroyed when it is left.
/// </summary>
public class StageLoader : MonoBehaviour
{
	private const string c_menuName = "Menu";

	public GameObject m_loadIcon;

	private Dictionary<string, GameObject> m_roots = new Dictionary<string, GameObject>();
	private GameObject m_currentRoot;

	public LoadFeedback LoadStage(string stageName)
	{
		LoadFeedback feedback = new LoadFeedback();
		GameObject root;
		// An entry whose root has been destroyed counts as not loaded, so the scene is loaded
		// again.
		if (m_roots.TryGetValue(stageName, out root) && root != null)
			feedback.m_Status = LoadFeedback.status.success;
		else
			StartCoroutine(LoadSequence(stageName, feedback));
		return feedback;
	}

	IEnumerator LoadSequence(string stageName, LoadFeedback feedback)
	{
		yield return Application.LoadLevelAdditiveAsync(stageName);

		// The root is matched by GameObject name, so the scene's Stage object must carry exactly
		// the scene name; the first match wins.
		foreach (Stage stage in FindObjectsOfType<Stage>())
		{
			if (stage.gameObject.name == stageName)
			{
				m_roots[stageName] = stage.gameObject;
				feedback.m_Status = LoadFeedback.status.success;
				yield break;
			}
		}
		Debug.LogError("Stage root not found after loading: " + stageName);
		feedback.m_Status = LoadFeedback.status.error;
	}

	public GameObject SwitchStage(string stageName)
	{
		GameObject root;
		if (!m_roots.TryGetValue(stageName, out root) || root == null)
		{
			Debug.LogError("Cannot switch to stage that is not loaded: " + stageName);
			return null;
		}

		// Switching to the root already shown neither hides nor destroys it.
		if (m_currentRoot != null && m_currentRoot != root)
		{
			if (m_currentRoot.name == c_menuName)
				m_currentRoot.SetActive(false);
			else
			{
				m_roots.Remove(m_currentRoot.name);
				Destroy(m_currentRoot);
			}
		}
		root.SetActive(true);
		m_currentRoot = root;

		GameManager.GetInstance.RegisterStage(root.GetComponent<Stage>());
		return root;
	}

	public void PrepareLoadIcon(bool show)
	{
		if (m_loadIcon != null)
			m_loadIcon.SetActive(show);
	}

	public void DisableLoadIcon()
	{
		PrepareLoadIcon(false);
	}
}
