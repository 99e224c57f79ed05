/// <summary>
/// Ids of UI clicks reported through SaStaRecord.OnUIClick. winWatch is the win dialog's watch-video
/// button, the same id (12) the lose dialog reports for its own watch-video button.
/// </summary>
public enum UIClickID
{
    winWatch = 12
}
