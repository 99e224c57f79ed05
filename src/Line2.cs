using UnityEngine;

public class Line2
{
    public Vector2 p1;
    public Vector2 p2;

    private float a, b, c;

    private Line2(ref Vector2 pt1, ref Vector2 pt2)
    {
        p1 = pt1;
        p2 = pt2;

        // Implicit line a*x + b*y + c = 0 through both points. For example, (0,0) and (1,0) give
        // a=0, b=-1, c=0, so the point (0,2) evaluates to -2, at distance 2.
        a = p2.y - p1.y;
        b = p1.x - p2.x;
        c = p2.x * p1.y - p1.x * p2.y;
    }

    public float EvaluatePoint(ref Vector2 pt)
    {
        // result = (a * x + b * y + c)
        return this.a * pt.x + this.b * pt.y + this.c;
    }

    public float DistanceFromPoint(ref Vector2 pt)
    {
        // Distance = |(a * x + b * y + c)| / sqrt(a * a + b * b)
        float val = EvaluatePoint(ref pt);

        // If p1 equals p2, then a and b are both 0 and the divisor is zero.
        return ((val > 0) ? val : -val) / Mathf.Sqrt(a * a + b * b); 
    }
}
