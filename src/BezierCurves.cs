using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A travel path on the global map: a Bezier curve through its control points (the
/// controlPoints, or else the child transforms in order), kept as pointsCount points from start
/// to end; a trip's percent walked indexes it.
/// </summary>
public class BezierCurves : MonoBehaviour
{
    public List<Transform> controlPoints = new List<Transform>();
    public int pointsCount = 101;

    private List<Vector3> path;

    public List<Vector3> bezierPath
    {
        get
        {
            if (path == null)
            {
                CalculatePath();
            }
            return path;
        }
    }

    private void Awake()
    {
        CalculatePath();
    }

    /// <summary>
    /// Recomputes the points from the current control point positions.
    /// </summary>
    public void CalculatePath()
    {
        List<Vector3> points = new List<Vector3>();
        if (controlPoints != null && controlPoints.Count > 0)
        {
            foreach (Transform point in controlPoints)
            {
                if (point != null)
                    points.Add(point.position);
            }
        }
        else
        {
            foreach (Transform child in transform)
            {
                points.Add(child.position);
            }
        }
        if (points.Count == 0)
        {
            points.Add(transform.position);
        }

        int count = Mathf.Max(pointsCount, 2);
        path = new List<Vector3>(count);
        for (int i = 0; i < count; i++)
        {
            path.Add(Evaluate(points, (float)i / (count - 1)));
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
