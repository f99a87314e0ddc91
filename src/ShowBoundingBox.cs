/*
 * Draws a red line each frame between opposite corners of the mesh's bounding box, in edit mode as
 * well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShowBoundingBox : MonoBehaviour
{
	Mesh myMesh;

	void Awake()
	{
		MeshFilter myMeshFilter = (MeshFilter) gameObject.GetComponent(typeof(MeshFilter));
		if (myMeshFilter != null)
		{
			myMesh = myMeshFilter.sharedMesh;
		}
		
		// Requires a MeshFilter with a shared mesh on this object.
		myMesh.RecalculateBounds();
	}
	
	void Update()
	{
		Vector3 max = myMesh.bounds.center + myMesh.bounds.extents;
		Vector3 min = myMesh.bounds.center - myMesh.bounds.extents;
		
		// The local corners are turned into world points, so the line follows the object's
		// position, rotation and scale.
		max = transform.TransformPoint (max);
		min = transform.TransformPoint (min);
		
		Debug.DrawLine(max, min, Color.red);
	}
}
