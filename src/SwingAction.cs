using UnityEngine;

/// <summary>
/// Rocks the object around its starting z angle by up to angleRange.
/// </summary>
public class SwingAction : MonoBehaviour {
    public float duration = 1;
    public float angleRange;
    public int count;
    public bool restore = true;

    private float rotateSpeed;
    private float initAngleZ;

    void Start() {
        initAngleZ = transform.localEulerAngles.z;
        // Covers the full swing of twice angleRange in one duration.
        rotateSpeed = angleRange * 2 / duration;
    }

    void Update() {
        // -1 means swing forever; a positive count is the number of edge hits left.
        if (count > 0 || count == -1) {
            // The engine reports the angle in 0..360, so it is read back within half a turn of the
            // start. It is clamped into range, so the edge test below is met exactly and reverses
            // direction.
            float curAngleZ = initAngleZ + Mathf.Repeat(transform.localEulerAngles.z - initAngleZ + 180, 360) - 180;
            float angleZ = Mathf.Clamp(curAngleZ + rotateSpeed * Time.deltaTime, initAngleZ - angleRange, initAngleZ + angleRange);
            if (angleZ >= initAngleZ + angleRange || angleZ <= initAngleZ - angleRange) {
                rotateSpeed = -rotateSpeed;
                if (count > 0) {
                    count--;
                }
            }
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, angleZ);
        } else {
            // When stopped, restore snaps back to the starting angle.
            if (restore) {
                if (!Mathf.Approximately(transform.localEulerAngles.z, initAngleZ)) {
                    transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, initAngleZ);
                }
            }
        }
    }
}
