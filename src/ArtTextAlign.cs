/// <summary>
/// Horizontal alignment of an ArtText line around its own position.
/// </summary>
public enum ArtTextAlign
{
    Left,
    Center,
    Right
}
