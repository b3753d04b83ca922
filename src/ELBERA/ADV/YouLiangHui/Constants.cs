namespace ELBERA.ADV.YouLiangHui
{
/// <summary>
/// The log tag and the ad position ids of the YLH examples.
/// </summary>
public static class Constants
{
    public const string tagForLog = "YLH";
    public static string intersititialNoVideoPosId = "ylh-interstitial-novideo";
}
}
