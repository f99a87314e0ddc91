/*
 * Logs the names of the root GameObjects on the first frame and then every 30 seconds. A static
 * method also dumps the counts of loaded objects by type, including assets that are not in the
 * scene.
 */
using UnityEngine;

public class AppStatistics : MonoBehaviour {
	
	float m_nextLogTime = 0f;

	// Use this for initialization
	void Start () {	
	}
	
	public static void PrintStats()
	{
		// Each count runs its own full search over loaded objects and assets, so this is meant to
		// be called on demand.
		Debug.Log("Materials: " + Object.FindObjectsOfTypeIncludingAssets(typeof(Material)).Length
			+ "\nMeshes: " + Object.FindObjectsOfTypeIncludingAssets(typeof(Mesh)).Length
			+ "\nTexture2Ds: " + Object.FindObjectsOfTypeIncludingAssets(typeof(Texture2D)).Length
			+ "\nMonoBehaviours: " + Object.FindObjectsOfTypeIncludingAssets(typeof(MonoBehaviour)).Length
			+ "\nObjects: " + Object.FindObjectsOfTypeIncludingAssets(typeof(Object)).Length
			+ "\nShaders: " + Object.FindObjectsOfTypeIncludingAssets(typeof(Shader)).Length
			+ "\nGameObjects: " + Object.FindObjectsOfTypeIncludingAssets(typeof(GameObject)).Length);
	}
	
	// Update is called once per frame
	void Update () {
		// The first pass runs on the first frame because m_nextLogTime starts at 0.
		if ( Time.time > m_nextLogTime )
		{
			// Only parentless objects are logged, so each hierarchy shows up once under its root.
			Object[] allObjects = Object.FindObjectsOfType(typeof(GameObject));
			
			foreach ( GameObject o in allObjects )
			{
				if ( o.transform.parent == null )
				{
					Debug.Log("Root Object: " + o.name);
				}
			}
			
			// The next pass is scheduled 30 seconds after this one.
			m_nextLogTime = Time.time + 30f;
		}
	}
}
