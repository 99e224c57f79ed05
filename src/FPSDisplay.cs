/*
 * Shows the frame rate and frame time in the bottom-left corner with OnGUI, using a smoothed frame
 * time.
 */
using System;
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    private float deltaTime;

    void Update()
    {
        // Each frame moves the average 10% of the way toward the latest delta, which damps jitter
        // in the displayed numbers.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        var style = new GUIStyle();

        var rect = new Rect(0, h - h * 2 / 50, w, h * 2 / 50);
        style.alignment = TextAnchor.LowerLeft;
        style.fontSize = h * 2 / 50;
        style.normal.textColor = new Color(255, 255, 255, 255);

        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = String.Format("{0:0.} fps ({1:0.0} ms)", fps, msec);
        GUI.Label(rect, text, style);
    }
}
