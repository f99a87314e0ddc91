// Plugin stand-in for iTween's path component: a named list of world-space nodes, found by name
// while it is enabled, and the curve through the nodes.
using UnityEngine;
using System.Collections.Generic;

public class iTweenPath : MonoBehaviour
{
	public string pathName = string.Empty;
	public List<Vector3> nodes = new List<Vector3>();

	private static List<iTweenPath> s_paths = new List<iTweenPath>();

	void OnEnable()
	{
		if (!s_paths.Contains(this))
			s_paths.Add(this);
	}

	void OnDisable()
	{
		s_paths.Remove(this);
	}

	/// <summary>
	/// The nodes of the enabled path with that name (case-insensitive), as a copy; null if none.
	/// </summary>
	public static Vector3[] GetPath(string requestedName)
	{
		for (int i = 0; i < s_paths.Count; i++)
		{
			// A path destroyed without OnDisable (engine reset) compares equal to null.
			if (s_paths[i] != null && string.Equals(s_paths[i].pathName, requestedName, System.StringComparison.OrdinalIgnoreCase))
				return s_paths[i].nodes.ToArray();
		}
		return null;
	}

	/// <summary>
	/// Point at percent (0..1) of a Catmull-Rom curve through the nodes, each segment an equal
	/// share; the missing end control points are the end nodes mirrored.
	/// </summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path.Length == 1)
			return path[0];
		int segments = path.Length - 1;
		float f = Mathf.Clamp01(percent) * segments;
		int i = Mathf.Min(Mathf.FloorToInt(f), segments - 1);
		float u = f - i;
		Vector3 p1 = path[i];
		Vector3 p2 = path[i + 1];
		Vector3 p0 = i > 0 ? path[i - 1] : p1 + (p1 - p2);
		Vector3 p3 = i + 2 < path.Length ? path[i + 2] : p2 + (p2 - p1);
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
		               + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
	}
}
