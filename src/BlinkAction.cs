/*
 * Blinks a UI Image forever from Start, switching its alpha between fully opaque and fully
 * transparent every 0.5 seconds while keeping its RGB.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BlinkAction : MonoBehaviour {

    Image img;
    bool isShow = true;

    void Start()
    {
        img = gameObject.GetComponent<Image>();
        StartCoroutine(DelayBlink());
    }

    IEnumerator DelayBlink()
    {
        while(true)
        {
            yield return new WaitForSeconds(isShow ? 0.5f : 0.5f);
            isShow = !isShow;
            img.color = new Color(img.color.r, img.color.g, img.color.b, isShow ? 1f : 0f);
        }
    }
}
