/*
 * A dialog that attaches itself to a canvas and reports how it was closed. Show parents it to the
 * given transform or to the object named "Canvas", and Dismiss passes the button name to
 * delegateDismiss before destroying the dialog.
 */
using UnityEngine;

public class UIDialog : MonoBehaviour
{
    public OnDialogDismiss delegateDismiss;

    protected void Awake()
    {
    }

    protected void Start()
    {
    }

    protected void OnEnable()
    {
    }

    protected void OnDisable()
    {
    }

    protected void OnDestroy()
    {
    }

    public void Show(Transform canvas = null)
    {
        if (null == canvas)
        {
            var go = GameObject.Find("Canvas");
            if (null != go)
            {
                canvas = go.transform;
            }
        }

        if (null != canvas)
        {
            // Passing false keeps the local position and scale, so the dialog keeps its prefab
            // layout under the canvas.
            gameObject.transform.SetParent(canvas, false);
        }
    }

    public void Dismiss(string button)
    {
        if (null != delegateDismiss)
        {
            delegateDismiss(this, button);
        }
        Destroy(gameObject);
    }
}
