/*
 * On a left click, casts a ray from the main camera through the mouse, up to 1000 units. If the
 * first collider hit belongs to this object, it sends the message with param to target.
 */
using UnityEngine;

public class SimpleClickDetector : MonoBehaviour
{
	public GameObject target;
	public string message = "ClickMessage";
	public string param = string.Empty;

	// Update is called once per frame
	void Update ()
	{	
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			bool hitDetected = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000);
			
			if ( hitDetected )
			{
				// The collider's own GameObject is compared, so a hit on a child's collider does
				// not count.
				if ( hit.collider.gameObject.GetInstanceID() == this.gameObject.GetInstanceID() )
				{
					if ( target != null )
					{
						target.SendMessage(message, param);
					}
				}
			}
		}
	}
}
