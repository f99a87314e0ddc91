/*
 * Shows one speech bubble over a target transform, and every instance of this event shares that
 * bubble. Run builds or reuses the bubble, places and scales it at the target, and hands the
 * string ID to the text component. It then fades the bubble's materials in, waits for a touch,
 * Return or mouse press, fades them out and hides the bubble. CreateSpeechBubble runs first
 * because it fills the static bubble, text and material caches that Run reads.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CSE_SpeechBubble : CSE_Base
{
	/// <summary>
	/// Static, so the bubble and its caches are built once for all events of this type. A later
	/// event with another target moves the same bubble but keeps its first parent.
	/// </summary>
	private static GameObject s_speechBubble = null;
	private static TextMeshContentSelector s_speechText = null;
	private static Material[] s_speechBubbleMaterials = null;
	private static Vector3 s_speechBubbleScale;

	private bool m_speechBubbleActive = false;
	private bool m_speechBubbleAlreadyShowed = false;
	
	public override string Get_blockParam {get {return("Block while running");}}
	public override string Get_sParam {get {return("stringID");}}
	public override string Get_trTarget {get {return("Pos/Scale Transform");}}
	
	public override string Name()     {return("SpeechBubble Toggler");}
	public override string FileName() {return("SpeechBubble");}
	
	protected override void InitializeDefaultParams()
	{
		this.m_bParam1 = true;
	}
	
	public override IEnumerator Run()
	{
		//get components, if needed
		CreateSpeechBubble();
		
		//Initialize
		this.m_bParam1 = true;
		
		if(s_speechBubble != null)
		{
			s_speechBubble.SetActive(true);
				
			if (this.m_trTarget != null)
			{
				s_speechBubble.transform.position = this.m_trTarget.position;

				// Scales the bubble as built by the target's scale; a target at (2,2,1) on a bubble
				// at (1,1,1) gives (2,2,1), however often it runs.
				s_speechBubble.transform.localScale = Vector3.Scale(s_speechBubbleScale, this.m_trTarget.localScale);
			}
			
			if(s_speechText != null)
			{
				s_speechText.Initialize(this.m_sParam);
			}
			else 
			{
				Debug.LogError("SpeechBubbleText not found!");
			}
			
			// fade in...
			float progress = 0;
			// Alpha rises by four per second, so each fade lasts about a quarter second, roughly
			// 15 frames at 60 fps. m_bParam1 also sets the direction: while it is true, alpha
			// follows progress.
			while (progress < 1.0f)
			{
				progress += Time.deltaTime * 4;
				for (int i = 0; i < s_speechBubbleMaterials.Length; i ++)
				{
					if (s_speechBubbleMaterials[i] != null)
					{
						s_speechBubbleMaterials[i].color = new Color(1, 1, 1, this.m_bParam1 ? progress : 1-progress);
					}
				}
				yield return null;
			}
			
			// wait for input again
			if (Application.isEditor)
			{
				// GetMouseButton reports a held button, so a click still held when the fade ends
				// also ends this wait.
				while (!Input.GetKeyDown(KeyCode.Return) && !Input.GetMouseButton(0))
				{
					yield return null;
				}
			}
			else
			{
				while (Input.touchCount == 0)
				{
					yield return null;
				}
			}			
			
			// With the flag false, the same loop formula gives 1 - progress and fades out.
			this.m_bParam1 = false;
			
			// fade out...
			progress = 0;
			while (progress < 1.0f)
			{
				progress += Time.deltaTime * 4;
				for (int i = 0; i < s_speechBubbleMaterials.Length; i ++)
				{
					if (s_speechBubbleMaterials[i] != null)
					{
						s_speechBubbleMaterials[i].color = new Color(1, 1, 1, this.m_bParam1 ? progress : 1-progress);
					}
				}
				yield return null;
			}
			
			s_speechBubble.SetActive(false);
		}		
	}
	
	/// <summary>
	/// Fills the static caches on demand. The bubble is created only when a target is set, so a Run
	/// with no target and no earlier bubble shows nothing.
	/// </summary>
	void CreateSpeechBubble()
	{
		if(this.m_trTarget != null && s_speechBubble == null)
		{
			GameObject speechBubblePrefab  = Resources.Load("Prefabs/MiniGameSpeechBubble", typeof(GameObject)) as GameObject;
			s_speechBubble = (GameObject) GameObject.Instantiate(speechBubblePrefab);
			s_speechBubble.transform.parent = this.m_trTarget;
			// Stores the prefab's own scale so that Run multiplies each target's scale into this
			// base rather than into an earlier result.
			s_speechBubbleScale = s_speechBubble.transform.localScale;
			
			if(s_speechBubble == null)
			{
				Debug.LogError("SpeedBubble prefab not found...");
				return;
			}					
		}
		
		if(s_speechBubble == null)
		{
			return;
		}
		
		if(s_speechText == null)
		{
			s_speechText = s_speechBubble.GetComponentInChildren<TextMeshContentSelector>();
			if(s_speechText == null)
			{
				Debug.LogError("SpeedBubble prefab does not contain a TexMeshContentSelector...");
				return;
			}
		}
		
		// An empty array counts as not cached, so a bubble without renderers repeats this lookup
		// on every call.
		if (s_speechBubbleMaterials == null || s_speechBubbleMaterials.Length < 1)
		{
			Renderer[] renderers = s_speechBubble.GetComponentsInChildren<Renderer>();
			s_speechBubbleMaterials = new Material[renderers.Length];
			for (int i = 0; i < renderers.Length; i ++)
			{
				// Shared materials are stored, so the fades change these materials for every
				// renderer that uses them.
				s_speechBubbleMaterials[i] = renderers[i].sharedMaterial;
			}
		}
		
		s_speechBubble.SetActive(false);
	}
}
