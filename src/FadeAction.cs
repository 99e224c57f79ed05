/*
 * Fades the alpha of SpriteRenderer, TextMesh, UI Text and Image components on this object between
 * minOpacity and maxOpacity, and with fadeChild also on its descendants. Awake collects the
 * components once, so components added later are not faded. Start computes fadeSpeed and waits
 * startDelay before Update acts. Each frame the alpha of the first collected component is the
 * reference. Reaching either end of the range reverses the direction and counts down times. When
 * fading is off and times is 0, restore raises every alpha below 1 back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FadeAction : MonoBehaviour
{
    List<SpriteRenderer> srList = new List<SpriteRenderer>();
    List<TextMesh> tmList = new List<TextMesh>();
    List<Text> txList = new List<Text>();
    List<Image> imgList = new List<Image>();
    public bool fadeChild = true;

    public float fadeTime = 1.0f;
    /// <summary>
    /// times counts the end-of-range hits still to make; -1 runs forever, and 0 stops unless fading
    /// is true.
    /// </summary>
    public int times = 0;
    public float maxOpacity = 1.0f;
    public float minOpacity = 0f;
    public bool fading = false;
    public float startDelay = 0f;
    public bool restore = true;

    bool isStart = false;
    float fadeSpeed = 0f;

    void Awake()
    {
        SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
        if (sr != null)
            srList.Add(sr);
        if (fadeChild)
        {
            // The true argument also collects children that are inactive.
            SpriteRenderer[] arr = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
            for (int i = 0; i < arr.Length; i++)
                srList.Add(arr[i]);
        }

        TextMesh tm = gameObject.GetComponent<TextMesh>();
        if (tm != null)
            tmList.Add(tm);
        if (fadeChild)
        {
            TextMesh[] arr = gameObject.GetComponentsInChildren<TextMesh>(true);
            for (int i = 0; i < arr.Length; i++)
                tmList.Add(arr[i]);
        }

        Text tx = gameObject.GetComponent<Text>();
        if (tx != null)
            txList.Add(tx);
        if (fadeChild)
        {
            Text[] arr = gameObject.GetComponentsInChildren<Text>(true);
            for (int i = 0; i < arr.Length; i++)
                txList.Add(arr[i]);
        }

        Image img = gameObject.GetComponent<Image>();
        if (img != null)
            imgList.Add(img);
        if (fadeChild)
        {
            Image[] arr = gameObject.GetComponentsInChildren<Image>(true);
            for (int i = 0; i < arr.Length; i++)
                imgList.Add(arr[i]);
        }
    }

    // Use this for initialization
    void Start()
    {
        SetFadeSpeed();
        StartCoroutine(_SetStart());
    }

    /// <summary>
    /// Public so that callers who change fadeTime or the range can recompute it. Example: range 0
    /// to 1 over fadeTime 1 gives 1 per second, and the first pass moves upward.
    /// </summary>
    public void SetFadeSpeed()
    {
        fadeSpeed = (maxOpacity - minOpacity) / fadeTime;
    }

    IEnumerator _SetStart()
    {
        yield return new WaitForSeconds(startDelay);
        isStart = true;
    }

    void Update()
    {
        // Nothing happens until startDelay has passed, not even restoring.
        if (!isStart)
            return;

        if (fading || times > 0 || times == -1)
        {
            // With nothing collected, the reference stays 1 and the loops below change nothing.
            float opacity = 1f;
            if (srList.Count > 0)
                opacity = srList[0].color.a;
            else if (tmList.Count > 0)
                opacity = tmList[0].color.a;
            else if (txList.Count > 0)
                opacity = txList[0].color.a;
            else if (imgList.Count > 0)
                opacity = imgList[0].color.a;

            // Example: alpha 0.95, fadeSpeed 1 and deltaTime 0.1 give 1.05, clamped to 1.0. That
            // equals maxOpacity, so the speed flips and the next frame moves down. An alpha
            // already at 1 flips on the very first frame and uses up one of times.
            float nowOpacity = Mathf.Clamp(opacity + Time.deltaTime * fadeSpeed, minOpacity, maxOpacity);
            if (nowOpacity >= maxOpacity || nowOpacity <= minOpacity)
            {
                fadeSpeed = -fadeSpeed;
                if (times > 0)
                    times = times - 1;
            }

            for (int i = 0; i < srList.Count; i++)
            {
                SpriteRenderer sr = srList[i];
                sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, nowOpacity);
            }

            for (int i = 0; i < tmList.Count; i++)
            {
                TextMesh tm = tmList[i];
                tm.color = new Color(tm.color.r, tm.color.g, tm.color.b, nowOpacity);
            }

            for (int i = 0; i < txList.Count; i++)
            {
                Text tx = txList[i];
                tx.color = new Color(tx.color.r, tx.color.g, tx.color.b, nowOpacity);
            }

            for (int i = 0; i < imgList.Count; i++)
            {
                Image img = imgList[i];
                img.color = new Color(img.color.r, img.color.g, img.color.b, nowOpacity);
            }
        }
        else if (restore)
        {
            for (int i = 0; i < srList.Count; i++)
            {
                SpriteRenderer sr = srList[i];
                if (sr.color.a < 1)
                {
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1);
                }
            }

            for (int i = 0; i < tmList.Count; i++)
            {
                TextMesh tm = tmList[i];
                if (tm.color.a < 1)
                {
                    tm.color = new Color(tm.color.r, tm.color.g, tm.color.b, 1);
                }
            }

            for (int i = 0; i < txList.Count; i++)
            {
                Text tx = txList[i];
                if (tx.color.a < 1)
                {
                    tx.color = new Color(tx.color.r, tx.color.g, tx.color.b, 1);
                }
            }

            for (int i = 0; i < imgList.Count; i++)
            {
                Image img = imgList[i];
                if (img.color.a < 1)
                {
                    img.color = new Color(img.color.r, img.color.g, img.color.b, 1);
                }
            }
        }
    }
}
