using UnityEngine;

/// <summary>
/// Test helper. A click converts the mouse to a world point 1 unit in front of m_cam and draws a
/// 10-unit ray for 2 seconds.
/// </summary>
public class TestCamScreenPos : MonoBehaviour
{
	public Camera m_cam;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( Input.GetMouseButtonDown(0) )
		{
			Vector3 screen = Input.mousePosition;
			// The z value sets the distance from the camera; with z 0 every click maps to the
			// camera's own position in perspective.
			screen.z = 1f;
			
			Vector3 world = m_cam.ScreenToWorldPoint(screen);
			
			Debug.DrawLine(world, world + (m_cam.transform.forward * 10), Color.red, 2f);
			
			Debug.Log("Clicked wp: " + world.x + ", " + world.y);
		}
	}
}
