using Tencent.GDT;
using UnityEngine;

namespace ELBERA.ADV.YouLiangHui
{
/// <summary>
/// The YLH splash ad: shows once loaded, and ends the splash when it closes.
/// </summary>
public class SplashExample : MonoBehaviour, IAdListener
{
    private SplashAd splashAd;

    public void LoadSplash()
    {
        splashAd = new SplashAd(YFAdvMgr.Instance.ylh_splashid);
        splashAd.SetListener(this);
        splashAd.LoadAd();
    }

    public void OnAdLoaded()
    {
        splashAd.Show();
    }

    public void OnAdShown()
    {
        YFAdvMgr.Instance.isSplashAdShow = true;
    }

    public void OnVideoCompleted()
    {
    }

    public void OnAdClosed()
    {
        YFAdvMgr.Instance.SplashAdOver();
    }
}
}
