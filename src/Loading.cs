/*
 * Loading screen that calls SaStaRecord.ShowAD, sets the level label and, after a fixed 2.5 s
 * wait, loads the singleGame scene asynchronously.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Loading类
/// </summary>

public class Loading : MonoBehaviour
{
    public ArtText levelNum;

    void Start()
    {
        SaStaRecord.ShowAD(false, false, string.Empty, SaStaBannerTracker.Banner);
        levelNum.text = Global.GetLevelString();

        StartCoroutine(_LoadSingleAsync());
    }

    /// <summary>
    /// 异步加载game场景
    /// </summary>
    IEnumerator _LoadSingleAsync()
    {
        yield return new WaitForSeconds(2.5f);

        AsyncOperation ao = Application.LoadLevelAsync("singleGame");
        yield return ao;
    }
}
