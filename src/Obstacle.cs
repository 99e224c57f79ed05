/*
 * Gathers the obstacle-layer colliders on this object and on its children, including inactive
 * ones. While check is true, it tests every half second whether the obstacle can be recycled: it
 * must hold no children tagged Diamond, and none of its colliders may overlap any ball. When both
 * hold, check is cleared and, outside single mode, GameManager recycles the object together with
 * the collider list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Obstacle : MonoBehaviour
{
    private float checkTime = 0;
    private List<Collider2D> colliderList = new List<Collider2D>();

    public bool check { get; set; }

    void Start()
    {
        check = false;
        Collider2D[] list = gameObject.GetComponents<Collider2D>();
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].gameObject.layer == LayerMask.NameToLayer("obstacle"))
            {
                colliderList.Add(list[i]);
            }
        }
        Collider2D[] all = gameObject.GetComponentsInChildren<Collider2D>(true);
        for (int i = 0; i < all.Length; i++)
        {
            // The object's own colliders were added above.
            if (all[i].gameObject != gameObject && all[i].gameObject.layer == LayerMask.NameToLayer("obstacle"))
            {
                colliderList.Add(all[i]);
            }
        }
    }

    void Update()
    {
        if (check)
        {
            checkTime += Time.deltaTime;
            // The timer advances only while check is set and restarts after each test.
            if (checkTime >= 0.5f)
            {
                checkTime = 0;
                checkRemove();
            }
        }
    }

    private void checkRemove()
    {
        int count = Global.GetChildrenByTag(transform, "Diamond").Length;
        if (count > 0)
        {
            return;
        }
        bool touchesBall = false;
        for (int i = 0; i < colliderList.Count; i++)
        {
            // Each collider is enabled before its test and stays enabled whatever the result.
            colliderList[i].enabled = true;
            // In single mode outside the guide the balls come from SingleManager; otherwise they
            // come from GameManager.
            List<GameObject> ballList = Global.isSingle && !Global.isGuide ?
            SingleManager.Instance.ballList : GameManager.Instance.ballList;
            for (int j = 0; j < ballList.Count; j++)
            {
                GameObject go = ballList[j];
                // Compares axis-aligned bounds boxes, not exact shapes. break leaves only the ball
                // loop, so the remaining colliders are still enabled and tested.
                if (colliderList[i].bounds.Intersects(go.GetComponent<Collider2D>().bounds))
                {
                    touchesBall = true;
                    break;
                }
            }
        }
        if (!touchesBall)
        {
            check = false;
            if (!Global.isSingle)
            {
                GameManager.Instance.RecycleObstacle(gameObject, colliderList);
            }
        }
    }
}
