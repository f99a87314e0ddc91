/*
 * Shows or hides letterbox bars by animating the height of two black quads parented to the in-game
 * GUI camera. The bars, their material and their animation values are static and built once by
 * CreateFilmBars, so every filmbar step shares them. Run builds the bars if needed. When enabling,
 * it grows them from zero to full height; when disabling, it shrinks them and then deactivates
 * them.
 */
using UnityEngine;
using System.Collections;

public class CSE_Filmbar : CSE_Base
{
	#region Filmbar setup
	public static GameObject s_filmbarTop;
	public static GameObject s_filmbarBottom;
	public static float s_filmbarTargetScale;
	public static float s_filmbarAnimSpeed;
	
	public static void CreateFilmBars()
	{
		// Creation happens only while either bar is missing; later calls reuse the existing
		// objects.
		if(s_filmbarBottom == null || s_filmbarTop == null)
		{		
			Mesh mesh = Helper.GetSimpleQuad();
			
			if(mesh == null)
			{
				Debug.LogError("mesh is null");
				return;
			}
			mesh.hideFlags = HideFlags.HideAndDontSave;
			s_filmbarBottom = new GameObject("FilmbarBottom");
			s_filmbarTop = new GameObject("FilmbarBottom");
			
			MeshFilter mf1 = s_filmbarBottom.AddComponent<MeshFilter>();
			MeshRenderer mr1 = s_filmbarBottom.AddComponent<MeshRenderer>();
			
			MeshFilter mf2 = s_filmbarTop.AddComponent<MeshFilter>();
			MeshRenderer mr2 = s_filmbarTop.AddComponent<MeshRenderer>();
			
			mf1.sharedMesh = mesh;
			mf2.sharedMesh = mesh;
			
			// Inline shader source for an unlit, fixed-colour pass in the overlay queue with depth
			// writes and culling off, so the bars draw on top of what the GUI camera renders.
			const string shaderSimpleBlack = "Shader \"SimpleBlack\" {Properties { _Color (\"Main Color\", Color) = (1,1,1,0) }SubShader {    Tags { \"Queue\" = \"Overlay\" }    Pass {        ZWrite Off AlphaTest Off Blend Off Cull Off ColorMask RGB        Lighting Off        Color [_Color]    }}}";
			
			Material mat = new Material(shaderSimpleBlack);
			mat.hideFlags = HideFlags.HideAndDontSave;
			mat.color = Color.black;
			
			mr1.sharedMaterial = mat;
			mr2.sharedMaterial = mat;
			
			StageIngame stage = (StageIngame)GameManager.GetInstance.GetCurrentStage;
			
			Camera cam = stage.m_GUICamera;
			
			if(cam == null)
			{
				Debug.LogError("Cannot find GUI camera... cannot setup filmbars!");
				return;
			}
			cam.enabled = true;
			// The bars take the camera's layer so that the camera renders them.
			s_filmbarBottom.layer = cam.gameObject.layer;
			s_filmbarTop.layer = cam.gameObject.layer;
			
			s_filmbarBottom.transform.parent = cam.transform;
			s_filmbarTop.transform.parent = cam.transform;
			
			// Each bar sits at one vertical edge of the orthographic view, just past the near
			// plane.
			s_filmbarBottom.transform.localPosition = new Vector3(0,cam.orthographicSize, cam.nearClipPlane + 1e-3f);
			s_filmbarTop.transform.localPosition = new Vector3(0,-cam.orthographicSize, cam.nearClipPlane + 1e-3f);
			
			// Width is 2.1 times the half-height times the aspect, slightly wider than the full
			// view; with size 5 and aspect 1.6 that is 16.8 against 16. Height starts at zero, so
			// the bars stay invisible until animated.
			s_filmbarBottom.transform.localScale = new Vector3(cam.orthographicSize * cam.aspect * 2.1f, 0 ,1);
			s_filmbarTop.transform.localScale = new Vector3(cam.orthographicSize * cam.aspect * 2.1f, 0 ,1);
			
			s_filmbarBottom.SetActive(false);
			s_filmbarTop.SetActive(false);
			

			// Full bar height is 40% of the half-height, which is 2 units for size 5. A speed of 2
			// makes each transition last about half a second.
			s_filmbarTargetScale = cam.orthographicSize * 0.4f;
			s_filmbarAnimSpeed = 2f;
		}
	}
	#endregion
	
	public override string Get_blockParam { get { return "Block while running"; } }
	public override string Get_bParam1 { get { return "Enable/Disable"; } }
	
	public override string Name()
	{
		return "Filmbar Toggler";
	}
	public override string FileName()
	{
		return "Filmbar";
	}

	protected override void InitializeDefaultParams()
	{
	}

	public override IEnumerator Run()
	{
		CreateFilmBars();
		
		s_filmbarTop.SetActive(true);
		s_filmbarBottom.SetActive(true);
		
		// Enabling animates from 0 to 1 of full height, and disabling animates from 1 to 0.
		float origin = m_bParam1 ? 0 : 1;
		float target = m_bParam1 ? 1 : 0;
		float progress = 0;
		while(progress < 1f)
		{
			float val = (Mathf.SmoothStep(origin, target, progress))* s_filmbarTargetScale;
			Vector3 scale = s_filmbarBottom.transform.localScale;
			scale.y = val;
			s_filmbarBottom.transform.localScale = scale;
			s_filmbarTop.transform.localScale = scale;
			
			progress += Time.deltaTime * s_filmbarAnimSpeed;
			yield return null;
		}
		
		// Snap to the exact end value, because the loop stops without evaluating progress 1.
		Vector3 result = s_filmbarBottom.transform.localScale;
		result.y = target * s_filmbarTargetScale;
		s_filmbarBottom.transform.localScale = result;
		s_filmbarTop.transform.localScale = result;
		// After enabling, the bars stay active so a later disabling step can shrink them.
		if(!m_bParam1)
		{
			s_filmbarTop.SetActive(false);
			s_filmbarBottom.SetActive(false);
		}
		
		yield break;
	}
}
