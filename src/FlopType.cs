/// <summary>
/// What the cards of the flop bonus game hold.
/// </summary>
public enum FlopType
{
    Coin,
    Heart
}
