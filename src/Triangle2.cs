/*
 * A triangle given by three points, whose point-containment and circle-intersection tests are
 * handed off to Math2d. The protected constructor lets subclasses set the vertices themselves.
 */
using UnityEngine;

public class Triangle2 
{
    public Vector2 p1;
    public Vector2 p2;
    public Vector2 p3;

    protected Triangle2()
    {
    }

    public Triangle2(ref Vector2 pt1, ref Vector2 pt2, ref Vector2 pt3)
    {
        p1 = pt1;
        p2 = pt2;
        p3 = pt3;
    }

    public bool Contains(ref Vector2 pt)
    {
        return Math2d.IsPointInTriangle(ref pt, ref p1, ref p2, ref p3);
    }

    public bool IntersectsCircle(ref Vector2 center, float radius)
    {
        return Math2d.IsCircleIntersectTriangle(ref center, radius, ref p1, ref p2, ref p3);
    }
}
