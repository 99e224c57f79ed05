/*
 * Resizes the main camera for portrait screens, and each LateUpdate while follow is true keeps
 * this transform centered on the player's x and y.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

    public Transform player;

    [HideInInspector]
    public bool follow = true; //默认开启跟随
    Transform m_transform;

    void Awake()
    {
        m_transform = transform;
        //适配
        float orgSize = Camera.main.orthographicSize;
        if (Screen.height > Screen.width)
        {
            // On portrait screens aspect is below 1, so dividing enlarges the half-height and
            // makes the half-width equal the original size.
            Camera.main.orthographicSize = orgSize / Camera.main.aspect;
        }
        else
        {
            Camera.main.orthographicSize = orgSize;
        }
    }

    void LateUpdate()
    {
        if (follow) //开启跟随，切换其他场景时，关闭跟随
        {
            m_transform.position = new Vector3(player.position.x, player.position.y, m_transform.position.z);
        }
    }
}
