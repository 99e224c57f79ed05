using UnityEngine;

/// <summary>
/// Flies a star from where it was placed to its slot starFg in moveTime seconds, then lights the
/// slot and removes itself.
/// </summary>
public class StarMove : MonoBehaviour
{
    public GameObject starFg;
    public float moveTime = 0.5f;

    private Vector3 startPos;
    private float timer = 0f;

    void Start()
    {
        startPos = transform.position;
    }

    void Update()
    {
        timer += Time.deltaTime;
        float t = Mathf.Min(timer / moveTime, 1f);
        transform.position = startPos + (starFg.transform.position - startPos) * t;
        if (t >= 1f)
        {
            starFg.SetActive(true);
            Destroy(gameObject);
        }
    }
}
