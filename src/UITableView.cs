using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A vertical list of cells, in the manner of an iOS table view. On Start it asks Datasource for the
/// number of cells and each cell, and Delegate for each cell's height, and stacks the cells from the
/// top of content downwards; content is then made as tall as all cells together.
/// </summary>
public class UITableView : MonoBehaviour
{
    public RectTransform content;

    public UITableViewDataSource Datasource;
    public UITableViewDelegate Delegate;

    private List<UITableViewCell> cells = new List<UITableViewCell>();
    private Queue<UITableViewCell> reusableCells = new Queue<UITableViewCell>();

    void Start()
    {
        ReloadData();
    }

    /// <summary>
    /// A cell put aside when the table was last built, or null when there is none; the data source
    /// then makes a new one.
    /// </summary>
    public UITableViewCell DequeueReusableCell()
    {
        if (reusableCells.Count > 0)
        {
            UITableViewCell cell = reusableCells.Dequeue();
            cell.gameObject.SetActive(true);
            return cell;
        }
        return null;
    }

    private void ReloadData()
    {
        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].gameObject.SetActive(false);
            reusableCells.Enqueue(cells[i]);
        }
        cells.Clear();

        Transform parent = (content != null) ? content : transform;
        int count = (int)Datasource.NumberOfCells(this);
        float y = 0f;
        for (int i = 0; i < count; i++)
        {
            UITableViewCell cell = Datasource.CellForIndex(this, i);
            cell.transform.SetParent(parent, false);
            cell.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -y);
            y += Delegate.HeightForIndex(this, i);
            cells.Add(cell);
        }

        // Cells not taken back by the data source are no longer needed.
        while (reusableCells.Count > 0)
        {
            Destroy(reusableCells.Dequeue().gameObject);
        }

        if (content != null)
        {
            content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, y);
        }
    }
}
