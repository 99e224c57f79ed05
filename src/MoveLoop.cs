/*
 * Bounces the object between the min and max limits on each axis at a fixed speed, reversing at
 * each limit; an axis with zero velocity never moves.
 */
using UnityEngine;

public class MoveLoop : MonoBehaviour
{
    public float velocityX;
    public float minX;
    public float maxX;
    public float velocityY;
    public float minY;
    public float maxY;

    void Start()
    {
        // Velocities are scaled once by the parent's scale, while the limits are compared with
        // localPosition unchanged.
        if (transform.parent != null)
        {
            velocityX *= transform.parent.localScale.x;
            velocityY *= transform.parent.localScale.y;
        }
    }

    void Update()
    {
        if (Mathf.Abs(velocityX) > 0)
        {
            // At or past a limit, the position is clamped back to it and the direction flipped
            // before this frame's step, so the step always heads back into the range.
            if (transform.localPosition.x >= maxX)
            {
                transform.localPosition = new Vector3(maxX, transform.localPosition.y, transform.localPosition.z);
                velocityX = -velocityX;
            }
            else if (transform.localPosition.x <= minX)
            {
                transform.localPosition = new Vector3(minX, transform.localPosition.y, transform.localPosition.z);
                velocityX = -velocityX;
            }
            transform.Translate(velocityX * Time.deltaTime, 0, 0);
        }
        if (Mathf.Abs(velocityY) > 0)
        {
            if (transform.localPosition.y >= maxY)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, maxY, transform.localPosition.z);
                velocityY = -velocityY;
            }
            else if (transform.localPosition.y <= minY)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, minY, transform.localPosition.z);
                velocityY = -velocityY;
            }
            transform.Translate(0, velocityY * Time.deltaTime, 0);
        }
    }
}
