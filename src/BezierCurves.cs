using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A travel path on the global map: a Bezier curve through the child transforms in order, kept as
/// 101 points from start to end; a trip's percent walked indexes it. Computed at first use, since
/// the path object may never be active.
/// </summary>
public class BezierCurves : MonoBehaviour
{
    private List<Vector3> path;

    public List<Vector3> bezierPath
    {
        get
        {
            if (path == null)
            {
                List<Vector3> points = new List<Vector3>();
                foreach (Transform child in transform)
                {
                    points.Add(child.position);
                }
                path = new List<Vector3>();
                for (int i = 0; i <= 100; i++)
                {
                    path.Add(Evaluate(points, i / 100f));
                }
            }
            return path;
        }
    }

    /// <summary>
    /// De Casteljau's construction: repeated linear interpolation between neighbouring points.
    /// </summary>
    private static Vector3 Evaluate(List<Vector3> points, float t)
    {
        Vector3[] work = points.ToArray();
        for (int level = work.Length - 1; level > 0; level--)
        {
            for (int i = 0; i < level; i++)
            {
                work[i] = work[i] + (work[i + 1] - work[i]) * t;
            }
        }
        return work[0];
    }
}
