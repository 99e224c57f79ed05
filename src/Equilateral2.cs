/*
 * Equilateral triangle in 2D, built from a centre and an edge length. Its vertices can be rotated
 * about that centre, and it inherits the point and circle tests from Triangle2.
 */
using UnityEngine;

public class Equilateral2 : Triangle2
{
    // copy constructor
    public Equilateral2(Equilateral2 other)
    {
        p1 = other.p1;
        p2 = other.p2;
        p3 = other.p3;
        edge = other.Edge;
        center = other.Center;
    }

    public Equilateral2(Vector2 center, float edge)
    {
        this.edge = edge;
        this.center = center;

        // a              e
        // |\            /|
        // | \          / |
        // |__\     → /__|

        var a = edge / 2;
        // e is the triangle's height and b is the distance from the centroid to the base, so p1
        // sits e-b above the centre. For edge 2: a=1, e≈1.732 and b≈0.577, which puts p1 1.155
        // above the centre and the base 0.577 below it.
        var e = edge * Mathf.Sin(60 * Mathf.Deg2Rad);
        var b = a * Mathf.Tan(30 * Mathf.Deg2Rad);

        this.p1 = new Vector2(center.x, center.y + e - b);
        this.p2 = new Vector2(center.x - a, center.y - b);
        this.p3 = new Vector2(center.x + a, center.y - b);
    }

    public float Edge
    {
        get { return edge; }
    }

    public Vector2 Center
    {
        get { return center; }
    }

    private float edge;
    private Vector2 center;

    // 依center为中心顺序旋转正三角形
    public void Roate(float degrees)
    {
        float r = Mathf.PI * degrees / 180.0f;
                
        // 依中心点顺序旋转正三角
        Math2d.RoateVertex(ref p1, ref center, r);
        Math2d.RoateVertex(ref p2, ref center, r);
        Math2d.RoateVertex(ref p3, ref center, r);
    }
}
