/*
 * Shows and hides a single unified banner on the YouLiangHui network. LoadAndShowBanner closes any
 * current banner, then builds a new 375x60 one for the YFAdvID slot. It attaches a listener, sets
 * a 120 s auto-switch, loads and shows the ad, and places its Android view. The nested listener
 * toasts and logs each event. On exposure it reports the banner to the server and asks whether
 * banners may keep showing, closing through YFAdvMgr when refused.
 */
using ToastPlugin;
using Tencent.GDT;
using UnityEngine;
using ELBERA.ADV;

namespace ELBERA.ADV.YouLiangHui
{
public class BannerExample : MonoBehaviour
{
    public UnifiedBannerAd ad;

    public void LoadAndShowBanner()
    {
        // Closing first leaves at most one banner open before the field is replaced by the new
        // one.
        CloseBannerAdView();
        //测试时一定要使用测试广告位ID，否则因IP、安卓ID等可能产生异常无广告返回或者产生无效点击，可能导致账号封停
        ad = new UnifiedBannerAd(YFAdvID.ylh_bannerPosId, new AdSize(375, 60));
        ad.SetListener(new ExampleBannerListener());
        // refresh，set Refresh intervals more than 30s, default interval 30s.
        ad.SetAutoSwitchInterval(120);
        //加载并展示广告
        ad.LoadAndShowAd();
        // The banner is only visible once its Android view is attached through this helper.
        AndroidDemoUtils.ShowView(ad.GetAndroidNativeView(), true);
    }

    /// <summary>
    /// Does nothing before the first banner is built; the catch rethrows, so any exception from
    /// CloseAd reaches the caller unchanged.
    /// </summary>
    public void CloseBannerAdView()
    {
        try
        {
            if (ad == null)
            {
                return;
            }
            ad.CloseAd();
        }
        catch (System.Exception)
        {

            throw;
        }
    }

    class ExampleBannerListener : IUnifiedBannerAdListener
    {
        public void OnAdClicked()
        {
            string toastText = "OnAdClicked";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        public void OnAdClosed()
        {
            string toastText = "OnAdClosed";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        public void OnAdExposured()
        {
            string toastText = "OnAdExposured";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
            // Reports the impression, then asks permission. A refusal goes through
            // YFAdvMgr.CloseBannerAd, which calls back into CloseBannerAdView on this component.
            UnitySingleton<HttpWork>.Instance.AddAdvertToServer(YFAdvID.ylh_bannerPosId, "优量汇", "banner");
            UnitySingleton<HttpWork>.Instance.GetCanShowAd("优量汇", "banner", (isSuccess) =>
            {
                if (!isSuccess)
                {
                    UnitySingleton<YFAdvMgr>.Instance.CloseBannerAd(AdvManufacturer.YouLiangHui);
                }
            });
        }

        public void OnAdLeaveApp()
        {
            string toastText = "OnAdLeaveApp";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        public void OnDetailPageClosed()
        {
            string toastText = "OnDetailPageClosed";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        public void OnDetailPageShown()
        {
            string toastText = "OnDetailPageShown";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        public void OnAdLoaded()
        {
            string toastText = "OnAdLoaded";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        public void OnError(AdError error)
        {
            string toastText = "OnError" + error.GetErrorMsg();
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }
    }

}
}
