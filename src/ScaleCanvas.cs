/*
 * Picks the CanvasScaler match mode from the screen's shape. Screens wider than the reference
 * aspect match height and all others match width, so a 2:1 screen against a 16:9 reference matches
 * height.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleCanvas : MonoBehaviour 
{
    private void Awake()
    {
        var scaler = GetComponent<CanvasScaler>();
        var referenceResolution = scaler.referenceResolution;
        var screenAspect = Screen.width * 1.0f / Screen.height;

        if (screenAspect > referenceResolution.x / referenceResolution.y)
        {
            scaler.matchWidthOrHeight = 1.0f;
        }
        else
        {
            scaler.matchWidthOrHeight = 0.0f;
        }
    }
}
