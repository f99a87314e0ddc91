/*
 * Draws four gradient quads just in front of the attached camera, one along each screen edge, and
 * sets each quad's depth from the stretch amounts passed to UpdateBorder. UpdateDrag stores the
 * latest input delta. UpdateBorder adds that delta to a drag offset while InputManager reports
 * dragging, and lets the offset decay otherwise. AutoFadeOut calls UpdateBorder with zero stretch
 * until every quad is inactive.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
public class RubberBorderVisualizer : MonoBehaviour 
{
	/// <summary>
	/// s_dragScale turns the drag offset into stretch. s_smoothTime times deltaTime is a Lerp
	/// factor that Lerp clamps to 1 whenever a frame lasts longer than 1 ms, so the depth in
	/// practice snaps to its target. s_sizeScale sets the full depth as a share of the half view
	/// height.
	/// </summary>
	const float s_dragScale 	= 0.25f;
	const float s_smoothTime 	= 1000.0f;
	const float s_sizeScale 	= 0.9f;
	
	bool 			m_isInit;
	
	GameObject 		m_borderLeft;
	GameObject 		m_borderRight;
	GameObject 		m_borderTop;
	GameObject 		m_borderBottom;
	
	float			m_height;
	float			m_widthX;
	float			m_widthY;
	
	float 			m_extendLeft;
	float 			m_extendRight;
	float 			m_extendTop;
	float 			m_extendBottom;

	float 			m_extendLastLeft;
	float 			m_extendLastRight;
	float 			m_extendLastTop;
	float 			m_extendLastBottom;
	
	Vector3 		m_localPosLeft;
	Vector3 		m_localPosRight;
	Vector3 		m_localPosTop;
	Vector3 		m_localPosBottom;
	
	float			m_dragAddX;
	float			m_dragAddY;
	
	float			m_dragDistX;
	float			m_dragDistY;
	
	float 			m_aspectCorrectionVertical;
	
	private void Awake()
	{	
		m_isInit 	= false;
		Initialize();
	}
	
	public void Initialize() 
	{
		if (!m_isInit) {

			Camera cam = camera;
			if (cam == null) {
				Debug.LogError("Missing camera component", this);
				enabled = false;
				return ;
			}
			
			GameObject goPrefab = (GameObject)Resources.Load("Prefabs/RubberBorderGradient", typeof(GameObject));
			if (goPrefab == null) {
				Debug.LogError("Could not load prefab!", this);
				enabled = false;
				return ;
			}
			
			m_borderLeft 		= (GameObject)(Instantiate(goPrefab));
			m_borderRight 		= (GameObject)(Instantiate(goPrefab));
			m_borderTop 		= (GameObject)(Instantiate(goPrefab));
			m_borderBottom 		= (GameObject)(Instantiate(goPrefab));
			
			m_borderLeft.name 	= "RubberBorderGradient_Left";
			m_borderRight.name 	= "RubberBorderGradient_Right";
			m_borderTop.name 	= "RubberBorderGradient_Top";
			m_borderBottom.name = "RubberBorderGradient_Bottom";
			
			m_borderLeft.transform.parent 		= transform;
			m_borderRight.transform.parent 		= transform;
			m_borderTop.transform.parent 		= transform;
			m_borderBottom.transform.parent 	= transform;
			
			// The quads sit 0.1 units past the near clip plane so that they are not clipped. Each
			// half size is the distance times the tangent of half the field of view, which is the
			// visible extent at that distance.
			float quadDistance 		= cam.nearClipPlane + 0.1f;
			float halfWidthX = quadDistance * Mathf.Tan(Mathf.Deg2Rad * 0.5f *  Helper.v2hFOV(cam.fieldOfView, Screen.width, Screen.height));
			float halfWidthY = quadDistance * Mathf.Tan(Mathf.Deg2Rad * 0.5f * cam.fieldOfView);
			
			// m_height is a quad's depth at stretch 1. The widths span the whole view, and the
			// left and right quads, turned by 90 degrees, use the vertical span.
			m_height		= halfWidthY * s_sizeScale;
			m_widthX		= halfWidthX * 2.0f;
			m_widthY		= halfWidthY * 2.0f;
			
			// Each quad is centred half its full depth inside its screen edge.
			m_localPosLeft 		= new Vector3(-halfWidthX + m_height * 0.5f, 0, quadDistance);
			m_localPosRight 	= new Vector3(+halfWidthX - m_height * 0.5f, 0, quadDistance);
			m_localPosTop 		= new Vector3(0, +halfWidthY - m_height * 0.5f, quadDistance);
			m_localPosBottom 	= new Vector3(0, -halfWidthY + m_height * 0.5f, quadDistance);

			
			m_borderLeft.transform.localPosition 	= m_localPosLeft;
			m_borderRight.transform.localPosition 	= m_localPosRight;
			m_borderTop.transform.localPosition 	= m_localPosTop;
			m_borderBottom.transform.localPosition 	= m_localPosBottom;
			
			m_borderLeft.transform.localRotation 	= Quaternion.Euler(0, 0, -90);
			m_borderRight.transform.localRotation 	= Quaternion.Euler(0, 0, +90);
			m_borderTop.transform.localRotation 	= Quaternion.Euler(0, 0, 180);
			m_borderBottom.transform.localRotation 	= Quaternion.Euler(0, 0, 0);

			m_extendLeft	= 0.0f;
			m_extendRight	= 0.0f;
			m_extendTop		= 0.0f;
			m_extendBottom	= 0.0f;
			
			// The y scale is the current depth, so every quad starts collapsed.
			m_borderLeft.transform.localScale   	= new Vector3(m_widthY, m_extendLeft, 1);
			m_borderRight.transform.localScale  	= new Vector3(m_widthY, m_extendRight, 1);
			m_borderTop.transform.localScale   		= new Vector3(m_widthX, m_extendTop, 1);
			m_borderBottom.transform.localScale  	= new Vector3(m_widthX, m_extendBottom, 1);

			
			// Vertical drag is scaled by width over height, for example about 1.78 on a 1920 by
			// 1080 screen.
			m_aspectCorrectionVertical	= (float)Screen.width / (float)Screen.height;
			
			m_extendLastLeft 	= -1.0f;
			m_extendLastRight	= -1.0f;
			m_extendLastTop		= -1.0f;
			m_extendLastBottom	= -1.0f;
			
			m_isInit	= true;
		}
	}
	
	public void UpdateDrag(float inputDeltaX, float inputDeltaY)
	{
		m_dragAddX	= inputDeltaX;
		m_dragAddY	= inputDeltaY;
	}
		
	public void UpdateBorder(float extendLeft, float extendRight, float extendTop, float extendBottom)
	{
		extendLeft *= 0.5f;
		extendRight *= 0.5f;
		extendTop *= 0.5f;
		extendBottom *= 0.5f;
		
		if(InputManager.IsDragging)
		{
			// Drag accumulates only on an axis that is already stretched. The gain is 0.5 plus
			// three times the combined stretch, so a stretch of 0.2 gives a gain of 1.1.
			float dX	= extendLeft + extendRight;
			float dY	= extendTop + extendBottom;
			
			if(dX > 0.0f)
			{
				m_dragDistX += m_dragAddX * (0.5f + (3.0f * dX));
			}
			
			if(dY > 0.0f)
			{
				m_dragDistY += m_dragAddY * (0.5f + (3.0f * dY)) * m_aspectCorrectionVertical;				
			}
			
			m_dragAddX	= 0.0f;
			m_dragAddY 	= 0.0f;
		}
		else
		{
			// After release, the offset shrinks by 12.5 percent per call when there is no stretch,
			// and more slowly as stretch rises. It stops shrinking once the two sides add up to 1
			// or more, because Lerp clamps the negative factor to 0.
			m_dragDistX = Mathf.Lerp(m_dragDistX, 0.0f, 0.125f * (1.0f - (extendLeft + extendRight)));
			m_dragDistY = Mathf.Lerp(m_dragDistY, 0.0f, 0.125f * (1.0f - (extendTop + extendBottom)));
		}
		
		// The offset stretches one side further and relaxes the opposite one: a positive X offset
		// shrinks the left side and grows the right side, each capped at 1. An edge with zero
		// stretch stays at 0.
		if(extendLeft > 0.0f)
		{
			extendLeft = Mathf.Min(1.0f, extendLeft - (m_dragDistX * s_dragScale));
		}
		
		if(extendRight > 0.0f)
		{
			extendRight = Mathf.Min(1.0f, extendRight + (m_dragDistX * s_dragScale));
		}
		
		if(extendTop > 0.0f)
		{
			extendTop = Mathf.Min(1.0f, extendTop + (m_dragDistY * s_dragScale));
		}
		
		if(extendBottom > 0.0f)
		{
			extendBottom = Mathf.Min(1.0f, extendBottom - (m_dragDistY * s_dragScale));
		}
		
		if(m_extendLastLeft != extendLeft)
		{						
			m_extendLeft = Mathf.Lerp(m_extendLeft, extendLeft * m_height, s_smoothTime * Time.deltaTime);
			m_borderLeft.transform.localScale  = new Vector3(m_widthY, m_extendLeft, 1);
			// The quad is pushed outward past its rest position by 0.55 times (1.05 minus the
			// stretch) of m_height, which is about 0.58 of m_height at stretch 0 and 0.0275 at
			// stretch 1.
			m_borderLeft.transform.localPosition 	= m_localPosLeft - new Vector3(m_height * ((1.05f-extendLeft) * 0.55f), 0, 0);
			
			m_extendLastLeft = extendLeft;
			
			// The quad is hidden when its stretch is 0.05 or less; InternalAutoFadeOut waits on
			// these active states.
			if(extendLeft > 0.05f)
			{
				m_borderLeft.SetActive(true);
			}
			else
			{
				m_borderLeft.SetActive(false);
			}
		}
		
		if(m_extendLastRight != extendRight)
		{
			m_extendRight = Mathf.Lerp(m_extendRight, extendRight * m_height, s_smoothTime * Time.deltaTime);
			m_borderRight.transform.localScale  = new Vector3(m_widthY, m_extendRight, 1);
			m_borderRight.transform.localPosition 	= m_localPosRight + new Vector3(m_height * ((1.05f-extendRight) * 0.55f), 0, 0);
			
			m_extendLastRight = extendRight;
			
			if(extendRight > 0.05f)
			{
				m_borderRight.SetActive(true);
			}
			else
			{
				m_borderRight.SetActive(false);
			}
		}
		
		if(m_extendLastTop != extendTop)
		{
			m_extendTop = Mathf.Lerp(m_extendTop, extendTop * m_height, s_smoothTime * Time.deltaTime);
			m_borderTop.transform.localScale  = new Vector3(m_widthX, m_extendTop, 1);
			m_borderTop.transform.localPosition 	= m_localPosTop + new Vector3(0, m_height * ((1.05f-extendTop) * 0.55f), 0);
			
			m_extendLastTop = extendTop;
			
			if(extendTop > 0.05f)
			{
				m_borderTop.SetActive(true);
			}
			else
			{
				m_borderTop.SetActive(false);
			}
		}
		
		if(m_extendLastBottom != extendBottom)
		{
			m_extendBottom = Mathf.Lerp(m_extendBottom, extendBottom * m_height, s_smoothTime * Time.deltaTime);
			m_borderBottom.transform.localScale  = new Vector3(m_widthX, m_extendBottom, 1);
			m_borderBottom.transform.localPosition 	= m_localPosBottom - new Vector3(0, m_height * ((1.05f-extendBottom) * 0.55f), 0);
			
			m_extendLastBottom = extendBottom;
			
			if(extendBottom > 0.05f)
			{
				m_borderBottom.SetActive(true);
			}
			else
			{
				m_borderBottom.SetActive(false);
			}
		}
	}
	
	public void AutoFadeOut()
	{
		// The coroutine is started by name so that StopAutoFadeOut can stop it by the same name.
		StartCoroutine("InternalAutoFadeOut");
	}
	
	public void StopAutoFadeOut()
	{
		StopCoroutine("InternalAutoFadeOut");
	}
	
	IEnumerator InternalAutoFadeOut()
	{
		while(m_borderBottom.activeInHierarchy || m_borderTop.activeInHierarchy || m_borderLeft.activeInHierarchy || m_borderRight.activeInHierarchy)
		{
			// With zero stretch, each side whose last stretch was not 0 is rebuilt at 0 and
			// deactivated.
			UpdateBorder(0, 0, 0, 0);
			yield return null;
		}
	}
}
