/*
 * Moves an object each frame by a steady velocity drift plus a vertical speed that starts at zero
 * and falls by 10 units per second each second.
 */
using UnityEngine;

public class DeadBall : MonoBehaviour
{
    const float gravity = 10f;

    public Vector3 velocity;
    float speedY;
    Transform m_transform;

	// Use this for initialization
	void Start ()
    {
        m_transform = transform;
	}
	
	// Update is called once per frame
	void Update ()
    {
        m_transform.Translate(velocity * Time.deltaTime);

        speedY -= gravity * Time.deltaTime;
        m_transform.Translate(Vector3.up * speedY * Time.deltaTime);

        // In single mode, removal is scheduled five seconds out; otherwise it happens once
        // Global.IsExceedBorder is true.
        if (Global.isSingle)
            Destroy(gameObject, 5);
        else if (Global.IsExceedBorder(m_transform.position, 0))
            Destroy(gameObject);
	}
}
