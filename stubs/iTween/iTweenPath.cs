// Stand-in for iTween's iTweenPath: named node lists placed in the scene, looked up by name.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	// The nodes of the live (active) path of that name, case-insensitive; null when there is none.
	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath path in Object.FindObjectsOfType(typeof(iTweenPath)))
		{
			if (string.Equals(path.pathName, requestedName, System.StringComparison.OrdinalIgnoreCase))
				return path.nodes.ToArray();
		}
		Debug.Log("No path with that name exists! Are you sure you wrote it correctly?");
		return null;
	}
}
