/*
 * On iPad, as reported by Utils.IsIpad, moves this UI element to anchoredPosition once at start.
 */
using UnityEngine;

public class FixIpad : MonoBehaviour 
{
    public Vector2 anchoredPosition;

    private void Start()
    {
        if (Utils.IsIpad())
        {
            var rt = GetComponent<RectTransform>();
            if (null != rt)
            {
                rt.anchoredPosition = anchoredPosition;
            }
        }
    }
}
