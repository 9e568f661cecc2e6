// Stand-in for the LeanTween plug-in: LTBezierPath, a chain of cubic beziers walked by arc length.
using UnityEngine;

public class LTBezierPath
{
    private const int Samples = 30;

    public Vector3[] pts;

    private float[] m_Lengths;
    private float m_Total;

    public LTBezierPath(Vector3[] pts)
    {
        this.pts = pts;
        Measure();
    }

    // Each curve takes four points in LeanTween's order: start, end control, start control, end.
    private int CurveCount
    {
        get { return pts == null ? 0 : pts.Length / 4; }
    }

    private Vector3 CurvePoint(int curve, float t)
    {
        Vector3 a = pts[curve * 4];
        Vector3 c2 = pts[curve * 4 + 1];
        Vector3 c1 = pts[curve * 4 + 2];
        Vector3 d = pts[curve * 4 + 3];
        float u = 1f - t;
        return a * (u * u * u) + c1 * (3f * u * u * t) + c2 * (3f * u * t * t) + d * (t * t * t);
    }

    private void Measure()
    {
        int curves = CurveCount;
        m_Lengths = new float[curves * Samples + 1];
        m_Total = 0f;
        int k = 1;
        for (int c = 0; c < curves; c++)
        {
            Vector3 prev = CurvePoint(c, 0f);
            for (int s = 1; s <= Samples; s++)
            {
                Vector3 p = CurvePoint(c, (float)s / Samples);
                m_Total += Vector3.Distance(prev, p);
                m_Lengths[k++] = m_Total;
                prev = p;
            }
        }
    }

    // The point at this share (0..1) of the whole path's length.
    internal Vector3 point(float ratio)
    {
        int curves = CurveCount;
        if (curves == 0)
        {
            return pts != null && pts.Length > 0 ? pts[0] : Vector3.zero;
        }
        ratio = ratio < 0f ? 0f : (ratio > 1f ? 1f : ratio);
        if (m_Total <= 0f)
        {
            return CurvePoint(curves - 1, ratio >= 1f ? 1f : 0f);
        }
        float target = ratio * m_Total;
        int last = m_Lengths.Length - 1;
        int lo = 0;
        int hi = last;
        while (hi - lo > 1)
        {
            int mid = (lo + hi) / 2;
            if (m_Lengths[mid] < target)
            {
                lo = mid;
            }
            else
            {
                hi = mid;
            }
        }
        float span = m_Lengths[hi] - m_Lengths[lo];
        float f = span > 0f ? (target - m_Lengths[lo]) / span : 0f;
        float sample = lo + f;
        int curve = (int)(sample / Samples);
        if (curve >= curves)
        {
            curve = curves - 1;
        }
        float t = (sample - curve * Samples) / Samples;
        return CurvePoint(curve, t > 1f ? 1f : t);
    }
}
