/*
 * Mailbox message cell with text, avatar and button; a press plays the click sound and passes the
 * cell to buttonDelegate when one is set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 邮箱消息cell
/// </summary>

public class MailBoxCell : UITableViewCell
{
    public Text content;
    public Button button;
    public UIWebImage avatar;

    public OnCellButton buttonDelegate;

    void Start()
    {

    }

    public void OnButton()
    {
        SaUIMgr.Current.PlayButtonSound();
        if (buttonDelegate != null)
        {
            buttonDelegate(this);
        }
    }
}
