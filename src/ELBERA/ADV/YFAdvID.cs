/*
 * Holds the app and ad position ids read when the wrappers load ads, grouped by network: CSJ, YLH,
 * Sigmob, Baidu and Kuaishou. All are static and writable, so a value set at run time is seen by
 * every later read. The Kuaishou ids are numbers and the rest are strings.
 */
namespace ELBERA.ADV
{
/// <summary>
/// The ad networks' ids, placeholders here; csj_appid comes from the ad server.
/// </summary>
public static class YFAdvID
{
    public static string csj_appid = "";
    public static string csj_fullScreenVideoPosId = "csj-fullscreen";
    public static string csj_bannerPosId = "csj-banner";
    public static string csj_feedPosId = "csj-feed";

    public static string ylh_bannerPosId = "ylh-banner";
    public static string ylh_intersititialVideoPosId = "ylh-interstitial-video";
    public static string ylh_intersititialFullScreenVideoPosId = "ylh-interstitial-fullscreen";

    public static string sigmob_ID = "sigmob-app";
    public static string sigmob_Secret = "sigmob-secret";
    public static string sigmob_rewardVideoPosId = "sigmob-reward";
    public static string sigmob_intersititialVideoPosId = "sigmob-interstitial";

    public static string baidu_rewardVideoPosId = "baidu-reward";
    public static string baidu_intersititialVideoPosId = "baidu-interstitial";

    public static long kuaishou_rewardVideoPosId = 90000001;
    public static long kuaishou_intersititialVideoPosId = 90000002;
}
}
