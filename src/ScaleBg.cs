using UnityEngine;

/// <summary>
/// Resizes this RectTransform uniformly against the size of the "Canvas" object, keeping its aspect
/// ratio.
/// </summary>
public class ScaleBg : MonoBehaviour 
{
    private RectTransform rect;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    private void Start()
    {
        GameObject c = GameObject.Find("Canvas");
        if (null != c)
        {
            var cr = c.GetComponent<RectTransform>();
            var wr = cr.sizeDelta.x / rect.sizeDelta.x;
            var hr = cr.sizeDelta.y / rect.sizeDelta.y;

            // This branch is taken when the canvas is smaller than the image on either axis.
            // Approximately keeps ratios of almost exactly 1 out of it. The larger ratio keeps the
            // canvas covered: ratios 0.5 and 0.8 shrink the image to 0.8 of its size.
            if ((!Mathf.Approximately(wr, 1.0f) && wr < 1.0f) || (!Mathf.Approximately(hr, 1.0f) && hr < 1.0f))
            {
                var max = Mathf.Max(wr, hr);
                rect.sizeDelta = new Vector2(rect.sizeDelta.x * max, rect.sizeDelta.y * max);
            }
            else
            {
                // 屏幕可视区域大于图片大小  则放大图片
                var max = Mathf.Max(wr, hr);
                // The larger ratio makes the image cover both axes. For example, a 100x50 image on
                // a 200x200 canvas gives ratios 2 and 4, so it becomes 400x200.
                rect.sizeDelta = new Vector2(rect.sizeDelta.x * max, rect.sizeDelta.y * max);
            }
        }
    }
}
