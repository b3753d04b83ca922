/*
 * Stand-in for the YLH (优量汇) SDK, Tencent.GDT, not the SDK: the calls that the YouLiangHui
 * scripts make, logged; ads as in StandInAd. A banner stays shown (exposed) until CloseAd.
 * Android views are not there.
 */
using AdSdkStandIns;
using UnityEngine;

namespace Tencent.GDT
{
    public static class GdtSdk
    {
        public static void Init(string appId) { Debug.Log("[GDT stand-in] init " + appId); }
    }

    public static class AndroidDemoUtils
    {
        public static void ShowView(AndroidJavaObject view, bool show) { Debug.Log("[GDT stand-in] show view " + show); }
    }

    public class AdSize
    {
        public AdSize(int width, int height) { }
    }

    public class AdError
    {
        public string GetErrorMsg() => "";
    }

    public interface IAdListener
    {
        void OnAdLoaded();
        void OnAdShown();
        void OnVideoCompleted();
        void OnAdClosed();
    }

    /// <summary>Splash and reward video ads: load, then show.</summary>
    public class ListenedAd : StandInAd
    {
        private IAdListener listener;

        protected ListenedAd(string kind, string posId) : base(kind, posId) { }

        public void SetListener(IAdListener adListener) { listener = adListener; }
        public void LoadAd() { Load(); }
        public new void Show() { base.Show(); }

        protected override void OnLoaded() { listener.OnAdLoaded(); }
        protected override void OnShown() { listener.OnAdShown(); }
        protected override void OnVideoComplete() { listener.OnVideoCompleted(); }
        protected override void OnClosed() { listener.OnAdClosed(); }
    }

    public class SplashAd : ListenedAd
    {
        public SplashAd(string posId) : base("GDT splash", posId) { }
    }

    public class RewardVideoAd : ListenedAd
    {
        public RewardVideoAd(string posId) : base("GDT reward", posId) { }
    }

    public interface IUnifiedBannerAdListener
    {
        void OnAdClicked();
        void OnAdClosed();
        void OnAdExposured();
        void OnAdLeaveApp();
        void OnDetailPageClosed();
        void OnDetailPageShown();
        void OnAdLoaded();
        void OnError(AdError error);
    }

    public class UnifiedBannerAd : StandInAd
    {
        private IUnifiedBannerAdListener listener;

        /// <summary>
        /// This stub ignores the size, and SetAutoSwitchInterval does nothing, while the GDT SDK
        /// uses them to size the banner and rotate its ads.
        /// </summary>
        public UnifiedBannerAd(string posId, AdSize size) : base("GDT banner", posId) { }

        public void SetListener(IUnifiedBannerAdListener adListener) { listener = adListener; }
        public void SetAutoSwitchInterval(int seconds) { }
        public void LoadAndShowAd() { Load(); }
        /// <summary>
        /// This gives null in this stub, whereas the GDT SDK returns the banner's Android view.
        /// </summary>
        public AndroidJavaObject GetAndroidNativeView() => null;
        public void CloseAd() { Close(); }

        protected override void OnLoaded()
        {
            listener.OnAdLoaded();
            Log("shown");
            listener.OnAdExposured();
        }

        protected override void OnShown() { }
        protected override void OnVideoComplete() { }
        protected override void OnClosed() { listener.OnAdClosed(); }
    }

    public interface IUnifiedInterstitialAdListener
    {
        void OnAdLoaded();
        void OnError(AdError error);
        void OnAdShown();
        void OnAdExposured();
        void OnAdClicked();
        void OnAdLeaveApp();
        void OnAdClosed();
        void OnAdRenderSuccess();
        void OnAdRenderFail();
        void OnVideoCached();
        void OnVideoInit();
        void OnVideoLoading();
        void OnVideoStarted();
        void OnVideoPaused();
        void OnVideoCompleted();
        void OnVideoError();
        void OnVideoDetailPageShown();
        void OnVideoDetailPageClosed();
    }

    public class UnifiedInterstitialAd : StandInAd
    {
        private IUnifiedInterstitialAdListener listener;

        public UnifiedInterstitialAd(string posId) : base("GDT interstitial", posId) { }

        public void SetListener(IUnifiedInterstitialAdListener adListener) { listener = adListener; }
        public void SetVideoMuted(bool muted) { }
        public void LoadAd() { Load(); }
        public void LoadFullScreenAd() { Load(); }
        /// <summary>
        /// Here the eCPM is always 0 and its level is empty, unlike the GDT SDK, which reports the
        /// loaded ad's value.
        /// </summary>
        public int GetECPM() => 0;
        public string GetECPMLevel() => "";
        public new void Show() { base.Show(); }
        public void ShowFullScreenAd() { base.Show(); }

        protected override void OnLoaded() { listener.OnAdLoaded(); }
        protected override void OnShown() { listener.OnAdShown(); }
        protected override void OnVideoComplete() { listener.OnVideoCompleted(); }
        protected override void OnClosed() { listener.OnAdClosed(); }
    }
}
