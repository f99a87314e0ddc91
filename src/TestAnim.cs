/*
 * On each GUI pass, reports this component to Helper.MarkGUIActive; G1 and G2 are not read here.
 */
using UnityEngine;

public class TestAnim : MonoBehaviour
{
	public GameObject G1;
	public GameObject G2;
	
	void OnGUI ()
	{
		Helper.MarkGUIActive( this );
	}
}
