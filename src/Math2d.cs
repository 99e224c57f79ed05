using UnityEngine;

/// <summary>
/// 2-D geometry on points, triangles, circles and rectangles. Angles are in radians, counter-clockwise
/// positive. Touching counts as inside or intersecting.
/// </summary>
public static class Math2d
{
    /// <summary>
    /// Which side of the line from a to b the point p lies on: positive on the left, negative on the
    /// right, zero on the line.
    /// </summary>
    static float Cross(ref Vector2 a, ref Vector2 b, ref Vector2 p)
    {
        return (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
    }

    /// <summary>
    /// Squared distance from p to the segment from a to b.
    /// </summary>
    static float SqrDistanceToSegment(ref Vector2 p, ref Vector2 a, ref Vector2 b)
    {
        float dx = b.x - a.x;
        float dy = b.y - a.y;
        float len2 = dx * dx + dy * dy;
        float t = 0f;
        if (len2 > 0f)
        {
            t = Mathf.Clamp(((p.x - a.x) * dx + (p.y - a.y) * dy) / len2, 0f, 1f);
        }
        float ex = a.x + t * dx - p.x;
        float ey = a.y + t * dy - p.y;
        return ex * ex + ey * ey;
    }

    /// <summary>
    /// True when pt is inside the triangle or on its edge, whichever way its vertices wind.
    /// </summary>
    public static bool IsPointInTriangle(ref Vector2 pt, ref Vector2 p1, ref Vector2 p2, ref Vector2 p3)
    {
        float d1 = Cross(ref p1, ref p2, ref pt);
        float d2 = Cross(ref p2, ref p3, ref pt);
        float d3 = Cross(ref p3, ref p1, ref pt);
        bool hasNeg = (d1 < 0) || (d2 < 0) || (d3 < 0);
        bool hasPos = (d1 > 0) || (d2 > 0) || (d3 > 0);
        return !(hasNeg && hasPos);
    }

    /// <summary>
    /// True when the circle's centre is inside the triangle or any edge comes within radius of it.
    /// </summary>
    public static bool IsCircleIntersectTriangle(ref Vector2 center, float radius, ref Vector2 p1, ref Vector2 p2, ref Vector2 p3)
    {
        if (IsPointInTriangle(ref center, ref p1, ref p2, ref p3))
        {
            return true;
        }
        float r2 = radius * radius;
        return SqrDistanceToSegment(ref center, ref p1, ref p2) <= r2
            || SqrDistanceToSegment(ref center, ref p2, ref p3) <= r2
            || SqrDistanceToSegment(ref center, ref p3, ref p1) <= r2;
    }

    /// <summary>
    /// Circle against a rectangle of rect's size centred at rect.center and turned by rotation
    /// radians about that centre. The circle's centre is turned back into the rectangle's own axes
    /// and compared with the nearest point of the rectangle.
    /// </summary>
    public static bool IsCircleIntersectRectangle(Vector2 center, float radius, ref Bounds rect, float rotation)
    {
        Vector2 rectCenter = new Vector2(rect.center.x, rect.center.y);
        Vector2 local = center;
        RoateVertex(ref local, ref rectCenter, -rotation);
        float dx = Mathf.Max(Mathf.Abs(local.x - rectCenter.x) - rect.extents.x, 0f);
        float dy = Mathf.Max(Mathf.Abs(local.y - rectCenter.y) - rect.extents.y, 0f);
        return dx * dx + dy * dy <= radius * radius;
    }

    /// <summary>
    /// Turns p about center by radians, counter-clockwise for a positive angle.
    /// </summary>
    public static void RoateVertex(ref Vector2 p, ref Vector2 center, float radians)
    {
        float cos = Mathf.Cos(radians);
        float sin = Mathf.Sin(radians);
        float x = p.x - center.x;
        float y = p.y - center.y;
        p = new Vector2(center.x + x * cos - y * sin, center.y + x * sin + y * cos);
    }
}
