/*
 * Feeds a UITableView with the missions that are open but not finished. NumberOfCells rebuilds
 * missionList from saved flags, and CellForIndex fills a reused or new cell from that list, so it
 * relies on the count call coming first. Every row has the prefab's height, measured once in
 * Awake.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 任务列表TableView
/// </summary>

public class MissionTableView : MonoBehaviour, UITableViewDelegate, UITableViewDataSource
{
    public GameObject cellPrefab;

    private float cellHeight;

    List<int> missionList = new List<int>();

    void UITableViewDelegate.OnScrollChanged(Vector2 pos)
    {

    }

    float UITableViewDelegate.HeightForIndex(UITableView tableview, int index)
    {
        return cellHeight;
    }

    uint UITableViewDataSource.NumberOfCells(UITableView tableview)
    {
        // Mission numbers run from 1 to the content count; e.g. missions 1 to 3 open with 2
        // finished give [1, 3], and row 1 shows mission 3.
        missionList.Clear();
        for (int i = 1; i <= Global.missionContents.Length; i++)
        {
            if (PlayerPrefs.GetInt("MissionOpen" + i) == 1 && PlayerPrefs.GetInt("MissionFinish" + i) == 0)
            {
                missionList.Add(i);
            }
        }

        return (uint)missionList.Count;
    }

    UITableViewCell UITableViewDataSource.CellForIndex(UITableView tableview, int index)
    {
        UITableViewCell cell = tableview.DequeueReusableCell();
        if (null == cell)
        {
            GameObject go = (GameObject)Instantiate(cellPrefab);
            cell = go.GetComponent<UITableViewCell>();
        }

        MissionTableViewCell missionCell = (MissionTableViewCell)cell;
        missionCell.UpdateData(missionList[index]);

        return cell;
    }

    // Use this for initialization
    void Awake()
    {
        UITableView tableView = GetComponent<UITableView>();
        tableView.Delegate = this;
        tableView.Datasource = this;

        GameObject go = (GameObject)Instantiate(cellPrefab);
        // Measures a throwaway instance, then destroys it.
        cellHeight = go.GetComponent<RectTransform>().rect.height;
        Destroy(go);
    }
}
