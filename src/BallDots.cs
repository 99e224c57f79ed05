/*
 * Keeps five dots around the ball, each drifting randomly in radius and angle around an evenly
 * spaced home slot. Ball shows one dot per five life through SetNum and recolors them through
 * SetColor.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallDots : MonoBehaviour {

    const int DOT_NUM = 5;
    const float INIT_RADIUS = 0.65f;

    public GameObject dotPrefab;

    float randomTime = 0;
    float[] radiusArray;
    float[] angleArray;
    List<GameObject> dotList = new List<GameObject>();

    void Awake () {
        radiusArray = new float[DOT_NUM];
        angleArray = new float[DOT_NUM];
        // Drift rates must exist before the first Update reads them.
        SetRandomValue();
        for (int i = 0; i < DOT_NUM; i++)
        {
            GameObject obj = Instantiate(dotPrefab) as GameObject;
            dotList.Add(obj);
            obj.transform.parent = transform;
            // Home slots are 72 degrees apart on a ring of radius 0.65, the first at angle 0.
            float x = INIT_RADIUS * Mathf.Cos(2 * Mathf.PI * i / DOT_NUM);
            float y = INIT_RADIUS * Mathf.Sin(2 * Mathf.PI * i / DOT_NUM);
            obj.transform.localPosition = new Vector3(x, y, 0);
        }
    }
	
	void Update () {
        randomTime += Time.deltaTime;
        // Every 0.5 seconds each dot gets new drift rates.
        if (randomTime >= 0.5f)
        {
            randomTime = 0;
            SetRandomValue();
        }
        for (int i = 0; i < dotList.Count; i++)
        {
            GameObject obj = dotList[i];
            float x = obj.transform.localPosition.x;
            float y = obj.transform.localPosition.y;
            // Recovers the dot's current polar position from its local coordinates, moves it by
            // its rates times the frame time, and clamps the radius to 0.5 to 0.8.
            float radius = Mathf.Sqrt(x * x + y * y);
            radius += radiusArray[i] * Time.deltaTime;
            radius = Mathf.Clamp(radius, INIT_RADIUS - 0.15f, INIT_RADIUS + 0.15f);
            float theta0 = 2 * Mathf.PI * i / DOT_NUM;
            float theta = Mathf.Atan2(y, x);
            // Atan2 returns values in the range minus pi to pi; slots past pi read it a turn up.
            if (theta < theta0 - Mathf.PI) theta += 2 * Mathf.PI;
            theta += angleArray[i] * Time.deltaTime;
            // Each dot stays within 0.5 radians of its home angle.
            theta = Mathf.Clamp(theta, theta0 - 0.5f, theta0 + 0.5f);
            float deltaX = radius * Mathf.Cos(theta);
            float deltaY = radius * Mathf.Sin(theta);
            obj.transform.localPosition = new Vector3(deltaX, deltaY, 0);
        }
	}

    private void SetRandomValue()
    {
        for (int i = 0; i < DOT_NUM; i++)
        {
            // Each rate is 0.5 to 1 per second with a random sign: the integer Random.Range(0, 2)
            // gives 0 or 1, which maps to -1 or 1.
            radiusArray[i] = Random.Range(0.5f, 1f) * (Random.Range(0, 2) * 2 - 1);
            angleArray[i] = Random.Range(0.5f, 1f) * (Random.Range(0, 2) * 2 - 1);
        }
    }

    public void SetColor(int color)
    {
        for (int i = 0; i < dotList.Count; i++)
        {
            GameObject go = dotList[i];
            go.GetComponent<Segment>().SetColor(color);
        }
    }

    public void SetNum(int num)
    {
        for (int i = 0; i < dotList.Count; i++)
        {
            GameObject go = dotList[i];
            // Shows the first num dots; num 0 hides them all, and any num of 5 or more shows all
            // of them.
            go.SetActive(num > i);
        }
    }
}
