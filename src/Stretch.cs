/*
 * Ping-pongs the object's X and Y scale independently between their min and max, taking scaleTime
 * seconds per pass. The times fields count remaining bounces: a positive value counts down once
 * per bounce, -1 means forever, and 0 stops that axis.
 */
using UnityEngine;

public class Stretch : MonoBehaviour
{
	public float scaleMinX = 0f;
	public float scaleMaxX = 1f;
    public float scaleTimeX = 1f;
    public int timesX = 0;
    private float scaleSpeedX;

    public float scaleMinY = 0f;
    public float scaleMaxY = 1f;
    public float scaleTimeY = 1f;
    public int timesY = 0;
    private float scaleSpeedY;

    void Awake()
    {
        SetStretchSpeed();
    }

    /// <summary>
    /// Speed is range divided by time, so 0 to 1 over 0.5 seconds gives 2 per second. Call this
    /// again after changing the limits at runtime, which also resets the direction to growing.
    /// </summary>
    public void SetStretchSpeed()
    {
        scaleSpeedX = (scaleMaxX - scaleMinX) / scaleTimeX;
        scaleSpeedY = (scaleMaxY - scaleMinY) / scaleTimeY;
    }

    void Update() {
        if (timesX > 0 || timesX == -1) {
            // Clamping keeps the scale inside the limits even when a large frame time overshoots.
            float scale = Mathf.Clamp(transform.localScale.x + Time.deltaTime * scaleSpeedX, scaleMinX, scaleMaxX);
            if (scale >= scaleMaxX || scale <= scaleMinX) {
                scaleSpeedX = -scaleSpeedX;
                // For example, timesX 2 stops after two bounces, leaving the scale at the bound it
                // last hit.
                if (timesX > 0) {
                    timesX -= 1;
                }
            }
            transform.localScale = new Vector3(scale,  transform.localScale.y, transform.localScale.z);
        }

        if (timesY > 0 || timesY == -1) {
            float scale = Mathf.Clamp(transform.localScale.y + Time.deltaTime * scaleSpeedY, scaleMinY, scaleMaxY);
            if (scale >= scaleMaxY || scale <= scaleMinY) {
                scaleSpeedY = -scaleSpeedY;
                if (timesY > 0) {
                    timesY -= 1;
                }
            }
            transform.localScale = new Vector3(transform.localScale.x,  scale, transform.localScale.z);
        }
    }
}
