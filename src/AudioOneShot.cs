/*
 * Draws three buttons, each of which plays its own clip once through the required AudioSource.
 * Quick presses layer the clips instead of cutting each other off.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class AudioOneShot : MonoBehaviour {

	public AudioClip c1;
	public AudioClip c2;
	public AudioClip c3;
	
	void OnGUI () {
		// The buttons stack 40 pixels apart, starting at the top left.
		if ( GUI.Button(new Rect(10, 10, 200, 30), "S1") )
		{
			audio.PlayOneShot(c1);
		}
		
		if ( GUI.Button(new Rect(10, 50, 200, 30), "S2") )
		{
			audio.PlayOneShot(c2);
		}
		
		if ( GUI.Button(new Rect(10, 90, 200, 30), "S3") )
		{
			audio.PlayOneShot(c3);
		}
	}
}
