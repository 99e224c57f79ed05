using UnityEngine;

/// <summary>
/// An image shown from a web address, such as a player's avatar in a mail box cell.
/// </summary>
public class UIWebImage : MonoBehaviour
{
}
