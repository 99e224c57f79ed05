/// <summary>
/// What the gift mini-game pays out.
/// </summary>
public enum GiftType
{
    Coin
}
