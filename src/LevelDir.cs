/// <summary>
/// Direction a level scrolls in; None is a still island.
/// </summary>
public enum LevelDir
{
    None,
    Up,
    Down,
    Left,
    Right
}
