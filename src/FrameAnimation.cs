/*
 * Loops a SpriteRenderer through sprites, showing each frame for interval seconds.
 */
using UnityEngine;

public class FrameAnimation : MonoBehaviour
{
    public Sprite[] sprites;
    public float interval = 0.1f;

    private float timer;
    private int frameNO;
    private SpriteRenderer sr;

    void Awake()
    {
        sr = gameObject.GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        sr.sprite = sprites[frameNO];
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= interval)
        {
            // The timer resets to zero instead of subtracting interval. Leftover time is dropped,
            // and frames advance at most once per Update.
            timer = 0.0f;
            frameNO = (frameNO + 1) % sprites.Length;
            sr.sprite = sprites[frameNO];
        }
    }
}
