// Stand-in for Interpolate (the Unify community wiki's interpolation helpers): the Catmull-Rom
// spline through a list of points, the one member the project's files call.
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
    /// <summary>
    /// The first point, then slices + 1 points along each segment (the last is the segment's end).
    /// Without loop the end points serve as their own outer neighbours; with loop it wraps round
    /// and never ends.
    /// </summary>
    public static IEnumerable<Vector3> NewCatmullRom(Vector3[] nodes, int slices, bool loop)
    {
        if (nodes.Length < 2)
        {
            yield break;
        }
        yield return nodes[0];
        int last = nodes.Length - 1;
        for (int current = 0; loop || current < last; current++)
        {
            if (loop && current > last)
            {
                current = 0;
            }
            int previous = current == 0 ? (loop ? last : current) : current - 1;
            int start = current;
            int end = current == last ? (loop ? 0 : current) : current + 1;
            int next = end == last ? (loop ? 0 : end) : end + 1;
            int stepCount = slices + 1;
            for (int step = 1; step <= stepCount; step++)
            {
                yield return CatmullRom(nodes[previous], nodes[start], nodes[end], nodes[next], (float)step / stepCount);
            }
        }
    }

    /// <summary>The point at t (0..1) between start and end on the Catmull-Rom curve.</summary>
    internal static Vector3 CatmullRom(Vector3 previous, Vector3 start, Vector3 end, Vector3 next, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        return previous * (-0.5f * t3 + t2 - 0.5f * t)
            + start * (1.5f * t3 - 2.5f * t2 + 1.0f)
            + end * (-1.5f * t3 + 2.0f * t2 + 0.5f * t)
            + next * (0.5f * t3 - 0.5f * t2);
    }
}
