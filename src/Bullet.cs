/*
 * Moves a bullet each frame by its velocity and hands it back to SingleManager or GameManager once
 * it crosses the border. IsCollide predicts whether the bullet will hit a circle after dt.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

    public int id;
    float colliderRadius;
    Transform m_transform;
    BoxCollider2D colliderBox;
    CircleCollider2D colliderCircle;

    public Vector3 velocity { set; get; }
    public GameObject owner { set; get; }

    void Start () {
        m_transform = transform;
        // A zero radius means the border test uses only the bullet's center.
        colliderRadius = 0;
        colliderBox = m_transform.GetComponent<BoxCollider2D>();
        colliderCircle = m_transform.GetComponent<CircleCollider2D>();
    }
	
	// Update is called once per frame
	void Update () {
        m_transform.Translate(velocity * Time.deltaTime);
        if(Global.IsExceedBorder(m_transform.position, colliderRadius))
        {
            if(Global.isSingle)
                SingleManager.Instance.RemoveProp(gameObject, false);
            else
                GameManager.Instance.RecycleBullet(this.gameObject);
        }
    }

    public bool IsCollide(Vector2 pos, float radius, float dt)
    {
        // Tests the position after dt, not the current one. A circle collider uses center
        // distance, with touching counted as a hit; otherwise the box's world size is placed at
        // that position and tested against the circle.
        Vector3 newPos = m_transform.position + velocity * dt;
        if (null != colliderCircle)
        {
            //球和子弹
            float dis = Vector2.Distance(newPos, pos);
            float ra = colliderCircle.radius * m_transform.localScale.x;
            return (dis < ra + radius || Mathf.Approximately(dis, ra + radius));
        }
        else
        {
            Bounds rect = new Bounds(newPos, colliderBox.bounds.size);
            return Math2d.IsCircleIntersectRectangle(pos, radius, ref rect, 0f);
        }
    }
}
