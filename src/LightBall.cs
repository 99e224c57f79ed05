/*
 * Flies a ball from the spirit button to the star button along a curve through two control points
 * offset left of and above the start; t counts seconds, and the object is destroyed after 1 s, so
 * t runs about 0 to 1.
 */
using UnityEngine;

/// <summary>
/// 光球类
/// </summary>

public class LightBall : MonoBehaviour
{
    private GameObject canvas;
    private float t;
    private Vector3 p0; //起始点
    private Vector3 p1; //控制点1
    private Vector3 p2; //控制点2
    private Vector3 p3; //结束点

    void Start()
    {
        canvas = GameObject.Find("Canvas");

        p0 = canvas.transform.Find("spiritButton").localPosition;
        p1 = new Vector3(p0.x - 300f, p0.y + 100f);
        p2 = new Vector3(p0.x - 150f, p0.y + 350f);
        p3 = canvas.transform.Find("starButton").localPosition;

        Destroy(gameObject, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        transform.localPosition = Utils.CalculateBezierPoint(t, p0, p1, p2, p3);
    }
}
