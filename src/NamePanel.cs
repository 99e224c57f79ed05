/*
 * Name entry dialog: OnOK saves a non-blank name, flags that a name was entered, opens dialog 3
 * and closes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 名字界面类
/// </summary>

public class NamePanel : SaDialog
{
    private InputField nameField;

    protected override void Start()
    {
        base.Start();

        nameField = transform.Find("popBox/nameField").GetComponent<InputField>();
    }

    /// <summary>
    /// 确定按钮
    /// </summary>
    public void OnOK()
    {
        SaUIMgr.Current.PlayButtonSound();

        string name = nameField.text;
        // Whitespace-only input is ignored and the panel stays open; the name is saved untrimmed,
        // so "  Ann " keeps its spaces.
        if (name.Trim() != string.Empty)
        {
            PlayerPrefs.SetString("PlayerName", name);
            PlayerPrefs.SetInt("EnterName", 1);
            SaUIMgr.Current.ShowDialog(new int[] { 3 }, null, 0);
            Destroy(gameObject);
        }
    }
}
