// Stand-in for the iTween plug-in's iTweenPath (a named path of nodes laid out in the editor),
// written from its callers in src/ and the library's public documentation.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    // The enabled paths by their names in lower case.
    static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

    void OnEnable()
    {
        paths[pathName.ToLower()] = this;
    }

    void OnDisable()
    {
        Unregister();
    }

    void OnDestroy()
    {
        Unregister();
    }

    void Unregister()
    {
        iTweenPath registered;
        if (paths.TryGetValue(pathName.ToLower(), out registered) && ReferenceEquals(registered, this))
            paths.Remove(pathName.ToLower());
    }

    public static Vector3[] GetPath(string requestedName)
    {
        iTweenPath path;
        if (paths.TryGetValue(requestedName.ToLower(), out path))
            return path.nodes.ToArray();
        Debug.Log("iTweenPath: no path named " + requestedName);
        return null;
    }

    public static Vector3[] GetPathReversed(string requestedName)
    {
        Vector3[] path = GetPath(requestedName);
        if (path != null) System.Array.Reverse(path);
        return path;
    }
}
