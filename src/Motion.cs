/*
 * Moves the object at a constant velocity along its own axes after delayTime seconds, for moveTime
 * seconds, or with no limit when moveTime is left at -1. The coroutine started in Start sets the
 * flag that Update checks.
 */
using UnityEngine;
using System.Collections;

public class Motion : MonoBehaviour
{
    public Vector3 velocity;
    public float delayTime;
    public float moveTime = -1;

    private bool moving = false;

    void Start()
    {
        StartCoroutine(_SetMoving());
    }

    private IEnumerator _SetMoving()
    {
        yield return new WaitForSeconds(delayTime);
        moving = true;
    }

    void Update()
    {
        if (moving)
        {
            transform.Translate(velocity * Time.deltaTime);
            if (!Mathf.Approximately(moveTime, -1))
            {
                moveTime -= Time.deltaTime;
                if (moveTime <= 0)
                {
                    moving = false;
                }
            }
        }
    }
}
