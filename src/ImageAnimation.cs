/*
 * Steps a UI Image through sprites, forwards or backwards when revert is set, with an optional
 * pause of delays seconds after each cycle. times counts the cycles still to play, and -1 means
 * endless; once times reaches 0 the image stays on its last frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ImageAnimation : MonoBehaviour
{
    public Sprite[] sprites;
    public float interval = 0.1f;
    public int times = -1;
    public float delays = 0f;
    public bool revert = false;

    private float timer;
    private float pauseTimer;
    private int frameNO;
    private Image img;

    void Awake()
    {
        img = gameObject.GetComponent<Image>();
    }

    private void Start()
    {
        img.sprite = sprites[frameNO];
    }

    void Update()
    {
        // pauseTimer holds the pause after a finished cycle; frames do not advance until it runs out.
        if (pauseTimer > 0f)
        {
            pauseTimer -= Time.deltaTime;
            return;
        }

        if (times > 0 || times == -1)
        {
            timer += Time.deltaTime;
            if (timer >= interval)
            {
                timer = 0.0f;
                // Adding sprites.Length keeps the index non-negative when stepping back. With 4
                // sprites, going back from frame 0 gives (0+4-1)%4 = 3.
                frameNO = (frameNO + sprites.Length + ((revert)?-1:1)) % sprites.Length;
                img.sprite = sprites[frameNO];

                if (delays > 0)
                {
                    if ((revert && frameNO == 0) || (!revert && frameNO == sprites.Length - 1))
                    {
                        pauseTimer = delays;
                    }
                }

                // A cycle counts as finished on reaching the last frame going forwards, or frame 0
                // in reverse. This is the same point where the pause starts.
                if (times > 0)
                {
                    if (revert && frameNO == 0)
                    {
                        times -= 1;
                    }
                    else if (!revert && frameNO == sprites.Length - 1)
                    {
                        times -= 1;
                    } 
                }
            }
        }
    }
}
