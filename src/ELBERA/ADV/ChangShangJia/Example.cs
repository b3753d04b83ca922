/*
 * One CsjAd is kept per ad kind. Each is made by LoadAd with this object as its listener, so the
 * SDK's callbacks return to the On methods here, which tell ads apart by Kind. rewardCompleted is
 * the only state shared between callbacks. It is reset on each reward load and set by
 * OnVideoComplete, and OnClosed reads it later. Splash and reward ids come from YFAdvMgr.Instance
 * and the others from YFAdvID.
 */
using Csj;
using UnityEngine;

namespace ELBERA.ADV.ChangShangJia
{
/// <summary>
/// The CSJ (穿山甲) ads: each loads through the SDK and shows once loaded. A closed reward ad
/// reports the close and, when its video was watched to the end, gives the reward; a splash ad
/// ends the splash when it closes.
/// </summary>
public class Example : MonoBehaviour, ICsjAdListener
{
    private CsjAd splashAd;
    private CsjAd rewardAd;
    private CsjAd fullScreenVideoAd;
    private CsjAd bannerAd;
    private CsjAd feedAd;
    private bool rewardCompleted;

    public void Init()
    {
        CsjSdk.Init(YFAdvID.csj_appid);
    }

    public void LoadSplashAd()
    {
        splashAd = LoadAd(CsjAdKind.Splash, YFAdvMgr.Instance.csj_splashid);
    }

    public void LoadExpressRewardAd()
    {
        rewardCompleted = false;
        rewardAd = LoadAd(CsjAdKind.RewardVideo, YFAdvMgr.Instance.csj_rewardid);
    }

    public void LoadExpressFullScreenVideoAd()
    {
        fullScreenVideoAd = LoadAd(CsjAdKind.FullScreenVideo, YFAdvID.csj_fullScreenVideoPosId);
    }

    public void LoadExpressBannerAd()
    {
        // A banner still held is closed before the next one loads, so only one banner is kept at a
        // time.
        CloseBanner();
        bannerAd = LoadAd(CsjAdKind.Banner, YFAdvID.csj_bannerPosId);
    }

    public void CloseBanner()
    {
        if (bannerAd != null)
        {
            bannerAd.Close();
            bannerAd = null;
        }
    }

    public void LoadExpressFeedAd()
    {
        feedAd = LoadAd(CsjAdKind.Feed, YFAdvID.csj_feedPosId);
    }

    public void DisposeAds()
    {
        // Kinds that were never loaded are null and are skipped.
        foreach (CsjAd ad in new[] { splashAd, rewardAd, fullScreenVideoAd, bannerAd, feedAd })
        {
            ad?.Dispose();
        }
        splashAd = rewardAd = fullScreenVideoAd = bannerAd = feedAd = null;
    }

    private CsjAd LoadAd(CsjAdKind kind, string codeId)
    {
        CsjAd ad = new CsjAd(kind, codeId, this);
        ad.Load();
        return ad;
    }

    public void OnLoaded(CsjAd ad)
    {
        // Every kind is shown as soon as it loads, banners and feeds included.
        ad.Show();
    }

    public void OnShown(CsjAd ad)
    {
        if (ad.Kind == CsjAdKind.Splash)
        {
            YFAdvMgr.Instance.isSplashAdShow = true;
        }
    }

    public void OnVideoComplete(CsjAd ad)
    {
        if (ad.Kind == CsjAdKind.RewardVideo)
        {
            rewardCompleted = true;
        }
    }

    public void OnClosed(CsjAd ad)
    {
        if (ad.Kind == CsjAdKind.Splash)
        {
            YFAdvMgr.Instance.SplashAdOver();
        }
        else if (ad.Kind == CsjAdKind.RewardVideo)
        {
            YFAdvMgr.Instance.CloseAdToServer();
            if (rewardCompleted)
            {
                YFAdvMgr.Instance.CallReward();
            }
        }
    }
}
}
