/*
 * Prop hint panel that sets its note text from noteType in Start and, on close, runs the optional
 * callback before destroying itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 道具功能说明界面类
/// </summary>

public class PropNotePanel : MonoBehaviour
{
    public Text noteText;

    /// <summary>
    /// Hidden from the Inspector, so it must be set from code before Start runs; types other than
    /// the two handled keep the prefab text.
    /// </summary>
    [HideInInspector]
    public PropNoteType noteType;

    public SaUIMgr.OnClosePopBox callback;

    void Start()
    {
        if (noteType == PropNoteType.RandomTrans)
        {
            noteText.text = "碰触后会传送到某一个神奇的地方";
        }
        else if (noteType == PropNoteType.Bucket)
        {
            noteText.text = "碰触后可以使小球变成指定的颜色";
        }
    }

    /// <summary>
    /// 退出界面
    /// </summary>
    public void OnClose()
    {
        if (callback != null)
        {
            callback();
        }

        Destroy(gameObject);
    }
}
