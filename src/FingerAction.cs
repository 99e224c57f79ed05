/*
 * Bobs this object up and down around a centre height, set at Start or by SetPos, at 200 units per
 * second within 20 units each way. It shows fingerBomb only while the object is more than 10 units
 * below the centre.
 */
using UnityEngine;

public class FingerAction : MonoBehaviour
{
    public GameObject fingerBomb;

    float initY;
    float velocityY = 200;
    float maxOffsetY = 20;

	// Use this for initialization
	void Start ()
    {
        initY = transform.position.y;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Reaching a limit snaps to it and reverses, so overshoot from a long frame does not build
        // up.
        if (transform.position.y - initY >= maxOffsetY)
        {
            transform.position = new Vector3(
                transform.position.x, initY + maxOffsetY, transform.position.z);
            velocityY = -velocityY;
        }
        else if (initY - transform.position.y >= maxOffsetY)
        {
            transform.position = new Vector3(
                transform.position.x, initY - maxOffsetY, transform.position.z);
            velocityY = -velocityY;
        }

        transform.Translate(0, velocityY * Time.deltaTime, 0);

        fingerBomb.SetActive(transform.position.y - initY < -maxOffsetY / 2);
	}

    /// <summary>
    /// Moves the object and resets the centre height, so bobbing continues around the new spot.
    /// </summary>
    public void SetPos(Vector3 pos)
    {
        transform.position = pos;
        initY = transform.position.y;
    }
}
