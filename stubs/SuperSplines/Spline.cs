// Stands in for SuperSplines' Spline: a Catmull-Rom curve through splineNodesArray's node positions, parameterised 0..1 by arc length.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
    private const int SamplesPerSegment = 20;

    public List<SplineNode> splineNodesArray = new List<SplineNode>();

    private Vector3[] points = new Vector3[0];      // node positions the curve was built from
    private float[] sampleParams = new float[0];    // curve parameter (segment index + local t) of each sample
    private float[] sampleLengths = new float[0];   // arc length from the start to each sample
    private float length;

    public float Length
    {
        get { Refresh(); return length; }
    }

    public SplineNode[] SplineNodes
    {
        get { return splineNodesArray.ToArray(); }
    }

    private void Awake()
    {
        if (splineNodesArray.Count == 0)
        {
            splineNodesArray.AddRange(GetComponentsInChildren<SplineNode>());
        }
        UpdateSpline();
    }

    public void UpdateSpline()
    {
        points = new Vector3[splineNodesArray.Count];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = splineNodesArray[i].transform.position;
        }

        int segments = Mathf.Max(points.Length - 1, 0);
        int samples = segments * SamplesPerSegment + 1;
        sampleParams = new float[samples];
        sampleLengths = new float[samples];
        length = 0f;
        Vector3 previous = points.Length > 0 ? points[0] : Vector3.zero;
        for (int i = 1; i < samples; i++)
        {
            sampleParams[i] = (float)i / SamplesPerSegment;
            Vector3 point = Evaluate(sampleParams[i]);
            length += Vector3.Distance(previous, point);
            sampleLengths[i] = length;
            previous = point;
        }
    }

    public Vector3 GetPositionOnSpline(float param)
    {
        Refresh();
        if (points.Length == 0)
        {
            return transform.position;
        }
        return Evaluate(CurveParam(param));
    }

    public void GetPositionOnSpline(float param, ref Vector3 position)
    {
        position = GetPositionOnSpline(param);
    }

    public Vector3 GetTangentToSpline(float param)
    {
        Refresh();
        if (points.Length < 2)
        {
            return Vector3.zero;
        }
        return Derivative(CurveParam(param)).normalized;
    }

    // The tangent turned a quarter turn about the view axis (the spline's normal in the XY plane).
    public Vector3 GetNormalToSpline(float param)
    {
        Vector3 tangent = GetTangentToSpline(param);
        return new Vector3(-tangent.y, tangent.x, 0f).normalized;
    }

    // Scans [start, end] by step for the param nearest to point, then refines around the best one (at most 5 times, as SuperSplines).
    public float GetClosestPointParam(Vector3 point, int iterations, float start = 0f, float end = 1f, float step = .01f)
    {
        float best = ClosestParamInRange(point, start, end, step);
        for (int i = 0; i < Mathf.Min(iterations, 5); i++)
        {
            float window = step;
            step *= .1f;
            best = ClosestParamInRange(point, Mathf.Clamp01(best - window), Mathf.Clamp01(best + window), step);
        }
        return best;
    }

    private float ClosestParamInRange(Vector3 point, float start, float end, float step)
    {
        float bestParam = start;
        float bestDistance = float.MaxValue;
        int count = step > 0f ? Mathf.CeilToInt((end - start) / step - 1e-4f) : 0;
        for (int i = 0; i <= count; i++)
        {
            float param = Mathf.Min(start + i * step, end);
            float distance = (GetPositionOnSpline(param) - point).sqrMagnitude;
            if (distance < bestDistance)
            {
                bestDistance = distance;
                bestParam = param;
            }
        }
        return bestParam;
    }

    // Rebuilds the curve when the nodes were changed without UpdateSpline (added, removed or moved).
    private void Refresh()
    {
        bool changed = points.Length != splineNodesArray.Count;
        for (int i = 0; !changed && i < points.Length; i++)
        {
            changed = splineNodesArray[i] == null || splineNodesArray[i].transform.position != points[i];
        }
        if (changed)
        {
            UpdateSpline();
        }
    }

    // Curve parameter (segment index + local t) at the arc-length fraction param.
    private float CurveParam(float param)
    {
        if (length <= 0f)
        {
            return Mathf.Clamp01(param) * (points.Length - 1);
        }
        float target = Mathf.Clamp01(param) * length;
        int hi = System.Array.BinarySearch(sampleLengths, target);
        if (hi >= 0)
        {
            return sampleParams[hi];
        }
        hi = Mathf.Min(~hi, sampleLengths.Length - 1);
        int lo = Mathf.Max(hi - 1, 0);
        float span = sampleLengths[hi] - sampleLengths[lo];
        float f = span > 0f ? (target - sampleLengths[lo]) / span : 0f;
        return Mathf.Lerp(sampleParams[lo], sampleParams[hi], f);
    }

    private void Segment(float curveParam, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3, out float t)
    {
        int last = points.Length - 1;
        int i = Mathf.Clamp(Mathf.FloorToInt(curveParam), 0, Mathf.Max(last - 1, 0));
        t = curveParam - i;
        p1 = points[i];
        p2 = points[Mathf.Min(i + 1, last)];
        p0 = i > 0 ? points[i - 1] : 2f * p1 - p2;
        p3 = i + 2 <= last ? points[i + 2] : 2f * p2 - p1;
    }

    private Vector3 Evaluate(float curveParam)
    {
        Vector3 p0, p1, p2, p3;
        float t;
        Segment(curveParam, out p0, out p1, out p2, out p3, out t);
        float t2 = t * t;
        float t3 = t2 * t;
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
    }

    private Vector3 Derivative(float curveParam)
    {
        Vector3 p0, p1, p2, p3;
        float t;
        Segment(curveParam, out p0, out p1, out p2, out p3, out t);
        float t2 = t * t;
        return 0.5f * ((p2 - p0) + 2f * (2f * p0 - 5f * p1 + 4f * p2 - p3) * t + 3f * (3f * p1 - p0 - 3f * p2 + p3) * t2);
    }
}
