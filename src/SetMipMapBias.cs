/*
 * In Awake, sets the mip bias, anisotropic level 2, trilinear filtering and clamped wrapping on
 * the main texture of the shared material of each active renderer on this object and its children.
 * Because the material is shared, the change applies to that texture for every material that uses
 * it.
 */
using UnityEngine;

public class SetMipMapBias : MonoBehaviour {
	
	public float bias = -0.65f;
	
	void Awake() 
	{
		Component[] renderers = gameObject.GetComponentsInChildren(typeof(Renderer));
		foreach (Renderer r in renderers) 
		{
			if(r.sharedMaterial != null && r.sharedMaterial.mainTexture != null)
			{
				r.sharedMaterial.mainTexture.mipMapBias 	= bias;
				r.sharedMaterial.mainTexture.anisoLevel = 2;
				r.sharedMaterial.mainTexture.filterMode		= FilterMode.Trilinear;
				r.sharedMaterial.mainTexture.wrapMode		= TextureWrapMode.Clamp;	
			}
		}
	}
}
