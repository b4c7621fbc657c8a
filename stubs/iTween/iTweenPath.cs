// Stand-in for iTween's path component: a named list of points that iTween.MoveTo can follow.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    /// <summary>
    /// The points of the active path of that name, or null when there is none.
    /// </summary>
    public static Vector3[] GetPath(string requestedName)
    {
        foreach (iTweenPath path in FindObjectsOfType<iTweenPath>())
        {
            if (path.pathName == requestedName)
            {
                return path.nodes.ToArray();
            }
        }
        Debug.LogError("iTweenPath: there is no path named " + requestedName);
        return null;
    }
}
