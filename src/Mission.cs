/*
 * Mission dialog that sets its progress fill to a fixed half of the bar's laid-out width on start.
 * Closing runs a coroutine only once, however often OnClose is called; it re-enables mission cell
 * clicks before destroying the dialog.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 任务界面类
/// </summary>

public class Mission : SaDialog
{
    private Transform progressFg;
    private bool shouldClose = true;

    protected override void Start()
    {
        base.Start();

        progressFg = transform.Find("popBox/progressBg/progressFg");

        float factor = 0.5f;
        float width = progressFg.GetComponent<RectTransform>().rect.width;
        progressFg.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width * factor);
    }

    /// <summary>
    /// 退出界面
    /// </summary>
    public void OnClose()
    {
        if (shouldClose)
        {
            shouldClose = false;
            StartCoroutine(_OnClose());
        }
    }

    IEnumerator _OnClose()
    {
        yield return new WaitForSeconds(0f);

        SaUIMgr.Current.PlayButtonSound();
        Global.canClickMissionCell = true;

        Destroy(gameObject);
    }
}
