/*
 * For each MeshCollider on this object and its children, builds a world-space box that encloses
 * the eight corners of the collider's shared-mesh bounds and then logs the mesh's bounds centre.
 * Each box starts at this object's position and is dropped at the end of its loop pass. Update is
 * empty.
 */
using UnityEngine;


public class TestBoundsOnSharedMesh : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// GetComponentsInChildren also returns colliders on this object itself.
		Component[] meshColliders = gameObject.GetComponentsInChildren(typeof(MeshCollider));
		
		foreach( MeshCollider mc in meshColliders)
		{
			// The box starts with zero size at the pivot, so it always contains the pivot as well
			// as the corners.
			Bounds b = new Bounds(gameObject.transform.position, Vector3.zero);
			
			// The corners are transformed by this object's transform, not the collider's, so a
			// child's own offset is not applied.
			b.Encapsulate(gameObject.transform.TransformPoint(mc.sharedMesh.bounds.min.x, mc.sharedMesh.bounds.min.y, mc.sharedMesh.bounds.min.z));
			b.Encapsulate(gameObject.transform.TransformPoint(mc.sharedMesh.bounds.min.x, mc.sharedMesh.bounds.max.y, mc.sharedMesh.bounds.min.z));
			b.Encapsulate(gameObject.transform.TransformPoint(mc.sharedMesh.bounds.max.x, mc.sharedMesh.bounds.min.y, mc.sharedMesh.bounds.min.z));
			b.Encapsulate(gameObject.transform.TransformPoint(mc.sharedMesh.bounds.max.x, mc.sharedMesh.bounds.max.y, mc.sharedMesh.bounds.min.z));
			
			b.Encapsulate(gameObject.transform.TransformPoint(mc.sharedMesh.bounds.min.x, mc.sharedMesh.bounds.min.y, mc.sharedMesh.bounds.max.z));
			b.Encapsulate(gameObject.transform.TransformPoint(mc.sharedMesh.bounds.min.x, mc.sharedMesh.bounds.max.y, mc.sharedMesh.bounds.max.z));
			b.Encapsulate(gameObject.transform.TransformPoint(mc.sharedMesh.bounds.max.x, mc.sharedMesh.bounds.min.y, mc.sharedMesh.bounds.max.z));
			b.Encapsulate(gameObject.transform.TransformPoint(mc.sharedMesh.bounds.max.x, mc.sharedMesh.bounds.max.y, mc.sharedMesh.bounds.max.z));
			
			// Logs the mesh's local-space centre, not the centre of the box built above.
			Debug.Log("MC center: " + mc.sharedMesh.bounds.center);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
