/*
 * Lists requirement kinds; None comes first, so the default zero means None.
 */
using UnityEngine;

public enum NeedType
{
    None,
    Diamond1,
    Diamond2,
    Diamond3,
    MoonStone,
    Crystal
}
