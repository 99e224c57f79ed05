/// <summary>
/// Outcome of the last single-mode round. None is the default, meaning no round has ended yet.
/// </summary>
public enum GameResult
{
    None,
    Win,
    Lose
}
