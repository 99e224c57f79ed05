using UnityEngine;

/// <summary>
/// Moves back and forth within maxOffsetX of the start X, turning back at each end.
/// </summary>
public class BarMove : MonoBehaviour {

    public float velocityX = 1;
    public float maxOffsetX  = 1.5f;
    float initX;

    Transform m_transform;

    private void Start()
    {
        m_transform = transform;
        initX = m_transform.localPosition.x;
    }

    // Update is called once per frame
    void Update () {
        UpdatePosition(Time.deltaTime);
    }

    /// <summary>
    /// Time until the next turn at the current speed. At exactly the start point it is maxOffsetX
    /// divided by the speed.
    /// </summary>
    private float GetMinT() {
        float deltaX = m_transform.localPosition.x - initX;
        if ((deltaX > 0 && velocityX > 0) || (deltaX < 0 && velocityX > 0))
        {
            return (maxOffsetX - deltaX) / velocityX;
        }
        else if ((deltaX > 0 && velocityX < 0) || (deltaX < 0 && velocityX < 0))
        {
            return (maxOffsetX + deltaX) / -velocityX;
        }
        float tt = maxOffsetX / velocityX;
        return tt > 0 ? tt : -tt;
    }

    public float GetLocalDeltaX(float dt) {
        float minT = GetMinT();
        if (dt < minT || Mathf.Approximately(minT, dt))
        {
            return velocityX * dt;
        }
        // t0 is the time to cross the full range once; the time past the first turn is wrapped by
        // two crossings, and past one crossing the bar turns again at the other end.
        float t0 = 2 * maxOffsetX / velocityX;
        t0 = t0 > 0 ? t0 : -t0;
        float rest = (dt - minT) % (2 * t0);
        return rest > t0 ? velocityX * (minT - 2 * t0 + rest) : velocityX * (minT - rest);
    }

    public void UpdatePosition(float dt) {
        // Past an end, the bar snaps back to the limit and reverses, so it overshoots by at most
        // one frame of movement.
        if (m_transform.localPosition.x - initX >= maxOffsetX)
        {
            velocityX = -velocityX;
            m_transform.localPosition = new Vector3(initX + maxOffsetX, m_transform.localPosition.y, m_transform.localPosition.z);
        }
        else if (initX - m_transform.localPosition.x >= maxOffsetX)
        {
            velocityX = -velocityX;
            m_transform.localPosition = new Vector3(initX - maxOffsetX, m_transform.localPosition.y, m_transform.localPosition.z);
        }
        m_transform.Translate(velocityX * dt, 0, 0);
    }
}
