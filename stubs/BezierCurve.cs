// A small working stand-in for the BezierCurve add-on: the Bézier curve of its control points.
using System.Linq;
using UnityEngine;

public class BezierPoint
{
    public Vector3 position;
}

public class BezierCurve : MonoBehaviour
{
    public BezierPoint[] points;

    // De Casteljau's construction, t from 0 (the first point) to 1 (the last).
    public Vector3 GetPointAt(float t)
    {
        var p = points.Select(point => point.position).ToArray();
        for (int n = p.Length - 1; n > 0; n--)
            for (int i = 0; i < n; i++)
                p[i] = Vector3.Lerp(p[i], p[i + 1], t);
        return p[0];
    }
}
