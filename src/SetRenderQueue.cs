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
    private static List<DepthSortedMaterial> s_materialList;
    public bool m_isGUI;
    public bool m_isTransparent = true;
    public Queue m_renderQueue;

    private Material m_material;


    //this function clears the static list so if we enter a new level, all materials need to be regenerated
    public static void ClearMaterials ()
    {
        if (s_materialList != null)
        {
            foreach (DepthSortedMaterial d in s_materialList)
            {
                d.sharedMat = null;
            }
            s_materialList.Clear();
        }
    }

    void Awake ()
    {
        if (s_materialList == null)
        {
            s_materialList = new List<DepthSortedMaterial>();
        }
    }

    //the actual method assigning the right renderqueue depending on the above mentioned enum 
    void Start ()
    {
		if (this.renderer != null && this.renderer.material != null)
		{
            m_material = this.renderer.sharedMaterial;

			//search for the material in the static list
			DepthSortedMaterial match = s_materialList.Find(FindMatch);
			// Reusing an entry keeps objects with the same material and queue settings on one
			// material instance.
			if (match != null)
            {
				//if we already create the new one with the same attributes, reuse it
				this.renderer.sharedMaterial = match.sharedMat;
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

                s_materialList.Add(newMat);
            }
        }
    }
	
	//this function just compares if the shared material of the list items would be equal with the current material
	private bool FindMatch(DepthSortedMaterial entry)
    {

		// With no current material nothing can match, and Start then registers a new entry.
		if (m_material == null) {
			return false;
		}
		if (entry.sharedMat == null) {
			return false;
		}
		if(entry.queue != m_renderQueue) {
			return false;
		}
		if(entry.transparent != m_isTransparent) {
			return false;
		}
		if(entry.gui != m_isGUI) {
			return false;
		}
		if(entry.sharedMat.shader != m_material.shader) {
			return false;
		}
		if(entry.sharedMat.mainTexture != m_material.mainTexture) {
			return false;
		}
		if(entry.sharedMat.color != m_material.color) {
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
