// Stand-in for iTween (the tweening library) and iTweenPath (its editor paths): MoveTo along a
// path or to a position over a time, driven by the engine's frames; Hash; Stop; and the named
// path registry. Only the members the project's files call.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private static readonly List<iTween> running = new List<iTween>();

    private Vector3[] points;
    private float time = 1f;
    private float elapsed;

    /// <summary>Arguments as name/value pairs: Hash("path", points, "time", 2f).</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Moves target along "path" (a Catmull-Rom curve through the points), or else straight to
    /// "position" (a Vector3 or a Transform), over "time" seconds (default 1), at an even pace
    /// ("easetype" "linear", the only one used).
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        if (args.Contains("time"))
        {
            tween.time = System.Convert.ToSingle(args["time"]);
        }
        Vector3 from = target.transform.position;
        if (args.Contains("path"))
        {
            Vector3[] path = (Vector3[])args["path"];
            tween.points = new Vector3[path.Length + 2];
            path.CopyTo(tween.points, 1);
            tween.points[0] = path[0];
            tween.points[path.Length + 1] = path[path.Length - 1];
        }
        else
        {
            object position = args["position"];
            Vector3 to = position is Transform ? ((Transform)position).position : (Vector3)position;
            tween.points = new Vector3[] { from, from, to, to };
        }
        running.Add(tween);
    }

    /// <summary>Stops every running tween where it is.</summary>
    public static void Stop()
    {
        foreach (iTween tween in running.ToArray())
        {
            if (tween != null)
            {
                Destroy(tween);
            }
        }
        running.Clear();
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        transform.position = PointOnPath(t);
        if (t >= 1f)
        {
            running.Remove(this);
            Destroy(this);
        }
    }

    /// <summary>The point at t (0..1) of the way along the curve, each segment taking an equal share.</summary>
    private Vector3 PointOnPath(float t)
    {
        int segments = points.Length - 3;
        if (segments < 1)
        {
            return points[points.Length - 1];
        }
        int current = Mathf.Min(Mathf.FloorToInt(t * segments), segments - 1);
        float u = t * segments - current;
        return Interpolate.CatmullRom(points[current], points[current + 1], points[current + 2], points[current + 3], u);
    }
}

public class iTweenPath : MonoBehaviour
{
    /// <summary>Every registered path by its lowercased name.</summary>
    public static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    /// <summary>The nodes of the named path (any case), or null when no such path is registered.</summary>
    public static Vector3[] GetPath(string requestedName)
    {
        iTweenPath path;
        if (requestedName != null && paths.TryGetValue(requestedName.ToLower(), out path) && path != null)
        {
            return path.nodes.ToArray();
        }
        return null;
    }
}
