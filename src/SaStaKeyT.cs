/// <summary>
/// UI ids of the free coin and free life panels' buttons, reported through SaStaRecord.OnUIShow and
/// OnUIClick. They are the ids SaStaRecord keeps for the same ads.
/// </summary>
public class SaStaKeyT
{
    public const int FreeCoinMission = SaStaRecord.ui_tapjoy;
    public const int FreeCoinVideo = SaStaRecord.ui_video_coin;
    public const int FreeLifeVideo = SaStaRecord.ui_video_life;
}
