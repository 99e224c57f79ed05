/*
 * Drops its renderer's sorting order to 0 while any dialog other than selfDialog is open, and
 * restores the order cached in Start once every such dialog is destroyed. Messages sent while this
 * component is disabled are not counted.
 */
using UnityEngine;

public class SaSpineOrder : MonoBehaviour
{
    public SaDialog selfDialog;

    private int sortingOrder;

    private int dialogCount = 0;
    // Use this for initialization
    void Start()
    {
        sortingOrder = renderer.sortingOrder;
    }

    // Called when the object is active.
    void OnEnable()
    {
        SaDialog.eventMessage += OnDialogMessage;
    }

    // Called when the object is inactive.
    void OnDisable()
    {
        SaDialog.eventMessage -= OnDialogMessage;
    }

    void OnDialogMessage(SaDialog dialog, string message)
    {
        if ("Start" == message)
        {
            if (dialog != selfDialog)
            {
                dialogCount++;
                renderer.sortingOrder = 0;
            }
        }
        else if ("OnDestroy" == message)
        {

            if (dialog != selfDialog)
            {
                dialogCount--;

                if (dialogCount == 0)
                {
                    renderer.sortingOrder = sortingOrder;
                }
            }
        }
    }
}
