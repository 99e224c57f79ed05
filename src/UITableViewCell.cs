using UnityEngine;

/// <summary>
/// Base of the cells a UITableView lays out; a data source makes them and fills them in.
/// </summary>
public class UITableViewCell : MonoBehaviour
{
}
