/*
 * Moves this transform's local x and y in a straight line to the target over duration seconds. The
 * constant velocity is computed in Start and z is left unchanged; at the end the transform snaps
 * exactly to the target and the component removes itself.
 */
using UnityEngine;

public class Move2d : MonoBehaviour 
{
    public Vector2 to;
    public float duration;

    private Vector2 units;
    private bool stopped;
    private float delta;
    private Transform m_transform;

	private void Start () {
        m_transform = transform;
        units.x = (to.x - m_transform.localPosition.x) / duration;
        units.y = (to.y - m_transform.localPosition.y) / duration;
	}

    private void Stop() 
    {
        delta = 0;
        stopped = true;
        m_transform.localPosition = new Vector3(to.x, to.y, m_transform.localPosition.z);
        Destroy(this);
    }
	
	private void Update () 
    {
	    if (!stopped)
	    {
	        delta += Time.deltaTime;
	        // The Approximately check also ends the move when the accumulated time is within float
	        // error of duration. The final snap to the target absorbs any drift left by the
	        // per-frame steps.
	        if (delta > duration || Mathf.Approximately(delta, duration))
	        {
                Stop();
	        }
	        else
	        {
                float x = m_transform.localPosition.x + units.x * Time.deltaTime;
                float y = m_transform.localPosition.y + units.y * Time.deltaTime;
                m_transform.localPosition = new Vector3(x, y, m_transform.localPosition.z);
	        }
	    }   
	}
}
