/*
 * Moves the main camera from its current position to the target transform's position with
 * smoothstep easing, over a time that grows linearly with the distance.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CSE_Camera : CSE_Base {
	private Transform mainCamera;
	public override string Get_blockParam { get { return "Block while running"; } }
	public override string Get_trTarget { get { return "Camera Target"; } }
	public override string Get_fParam1 { get { return "Constant Time"; } }
	public override string Get_fParam2 { get { return "Distance Based Time"; } }

	public override string Name()
	{
		return "Camera Move";
	}
	public override string FileName()
	{
		return "CameraMove";
	}

	protected override void InitializeDefaultParams()
	{
		// Non-positive values count as unset and get the defaults.
		if(m_fParam1 <= 0)
			m_fParam1 = 0.5f;
		if(m_fParam2 <= 0)
			m_fParam2 = 0.05f;
	}

	public override IEnumerator Run () 
	{
		mainCamera = Camera.main.transform;

		Vector3 targetPos = m_trTarget.position;
		Vector3 startPos = mainCamera.position;
		float progress = 0f;

		//pseudo duration linear-approach: duration = fixed (minimum) + k*distance
		float speedFactor = 1f / (m_fParam1 + m_fParam2 * Vector3.Distance(startPos, targetPos));

		// With the defaults and a 10-unit move, the duration is 0.5 + 0.05 * 10 = 1 second, so
		// speedFactor is 1 and progress gains deltaTime each frame.
		while(progress < 1f)
		{
			mainCamera.position = Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0f, 1f, progress));
			progress += Time.deltaTime * speedFactor;
			yield return null;
		}
		// The loop exits once progress reaches 1, before the last lerp lands on the target, so the
		// end position is set exactly here.
		mainCamera.position = targetPos;
		
		yield break;
	}
}
