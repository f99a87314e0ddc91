// Plugin stand-in for iTween's path component.
using UnityEngine;
using System.Collections.Generic;

public class iTweenPath : MonoBehaviour
{
	public string pathName = string.Empty;
	public List<Vector3> nodes = new List<Vector3>();

	public static Vector3[] GetPath(string requestedName) { return null; }
}
