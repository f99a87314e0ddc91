using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[AddComponentMenu ("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
    public enum Queue
    {
        Layer1InteractorA,
        Layer1InteractorB,
        Layer1,
        Layer2InteractorA,
        Layer2InteractorB,
        Layer2InteractorC,
        Layer2InteractorD,
        Layer2InteractorE,
        Layer2InteractorF,
        Layer2InteractorG,
        Layer2InteractorH,
        Layer2,
        Layer3Interactor,
        Layer3,
        Layer4Interactor,
        Layer4,
        Layer5Interactor,
        Layer5
    }

    //list of shaders sorted by different settings
    private class DepthSortedMaterial
    {
        public Material sharedMat;

        public Queue queue;
        public bool transparent;
        public bool gui;
    }
    private static List<DepthSortedMaterial> s_shaderList;
    public bool m_isGUI;
    public bool m_isTransparent = true;
    public Queue m_renderQueue;

    private Material m;


    //this function clears the static list so if we enter a new level, all materials need to be regenerated
    public static void ClearMaterials ()
    {
        if (s_shaderList != null)
        {
            foreach (DepthSortedMaterial d in s_shaderList)
            {
                d.sharedMat = null;
            }
            s_shaderList.Clear();
        }
    }

    void Awake ()
    {
        if (s_shaderList == null)
        {
            s_shaderList = new List<DepthSortedMaterial>();
        }
    }

    //the actual method assigning the right renderqueue depending on the above mentioned enum 
    void Start ()
    {
		if (this.renderer != null && this.renderer.material != null)
		{
            m = this.renderer.sharedMaterial;

			//search for the material in the static list
			DepthSortedMaterial find = s_shaderList.Find(new Predicate<DepthSortedMaterial>(FindMatch));
			// Reusing an entry keeps objects with the same material and queue settings on one
			// material instance.
			if (find != null)
            {
				//if we already create the new one with the same attributes, reuse it
				this.renderer.sharedMaterial = find.sharedMat;
			}
            else
            {
				//if there is none, create a new one and add it to the list
                DepthSortedMaterial newMat = new DepthSortedMaterial();
				newMat.queue = m_renderQueue;
				newMat.transparent = m_isTransparent;
				newMat.gui = m_isGUI;

				newMat.sharedMat = this.renderer.sharedMaterial;
				// Queue is derived from the base minus ten per enum step, so later entries draw
				// earlier; e.g. transparent Layer2 (index 11) gets 3000 - 110 = 2890, and GUI
				// Layer1 (index 2) gets 4000 - 20 = 3980.
				newMat.sharedMat.renderQueue = ((m_isGUI) ? 4000 : ((m_isTransparent) ? 3000 : 2000)) - (int)m_renderQueue * 10;
				newMat.sharedMat.hideFlags = HideFlags.HideAndDontSave;
				// A random five-digit suffix is appended to the name, so two cached materials can
				// end up with the same suffix.
				newMat.sharedMat.name += "_RQ" + UnityEngine.Random.Range(0, 10000).ToString("00000");

                s_shaderList.Add(newMat);
            }
        }
    }
	
	//this function just compares if the shared material of the list items would be equal with the current material
	private bool FindMatch(DepthSortedMaterial dds)
    {

		// With no current material nothing can match, and Start then registers a new entry.
		if (m == null) {
			return false;
		}
		if (dds.sharedMat == null) {
			return false;
		}
		if(dds.queue != m_renderQueue) {
			return false;
		}
		if(dds.transparent != m_isTransparent) {
			return false;
		}
		if(dds.gui != m_isGUI) {
			return false;
		}
		if(dds.sharedMat.shader != m.shader) {
			return false;
		}
		if(dds.sharedMat.mainTexture != m.mainTexture) {
			return false;
		}
		if(dds.sharedMat.color != m.color) {
			return false;
		}

        return true;
    }

    public void OnDestroy()
    {
        if (this.renderer != null && this.renderer.material != null)
        {
            Destroy(this.renderer.material);
        }
    }
}
