/*
 * Stand-in for the Sigmob SDK (Wind.Advertisements), not the SDK: the calls that SigmobAdMgr
 * makes, logged; reward and interstitial ads as in StandInAd.
 */
using AdSdkStandIns;
using UnityEngine;

namespace Wind.Advertisements
{
    public enum ConsentStatus { WindConsentAccepted }

    public enum AgeRestrictedStatus { WindAgeRestrictedStatusYES }

    public static class Advertisement
    {
        public static void RequestPermissionIfNecessary() { Debug.Log("[Sigmob stand-in] RequestPermissionIfNecessary"); }
        public static void SetUserGDPRConsentStatus(ConsentStatus status) { Debug.Log("[Sigmob stand-in] consent " + status); }
        public static void SetIsAgeRestrictedUser(AgeRestrictedStatus status) { Debug.Log("[Sigmob stand-in] age " + status); }
        /// <summary>
        /// This stub ignores appKey and useMediation, while the Sigmob SDK needs the app key
        /// alongside the app id to start.
        /// </summary>
        public static void init(string appId, string appKey, bool useMediation) { Debug.Log("[Sigmob stand-in] init " + appId); }
    }

    public class Request
    {
        public string PlacementId;
        public string UserId;
    }

    public class RewardInfo
    {
        public bool IsCompletedView;
    }

    public class Error
    {
    }

    public interface IRewardVideoAdListener
    {
        void OnAdClick(RewardVideoAd ad);
        void OnAdClose(RewardVideoAd ad, RewardInfo info);
        void OnAdShow(RewardVideoAd ad);
        void OnError(RewardVideoAd ad, Error error);
        void OnRewardVideoAdLoad(RewardVideoAd ad);
        void OnSkippedVideo(RewardVideoAd ad);
        void OnVideoComplete(RewardVideoAd ad);
        void OnVideoError(RewardVideoAd ad, Error error);
    }

    public interface IIntersititialAdListener
    {
        void OnAdClick(IntersititialAd ad);
        void OnAdClose(IntersititialAd ad);
        void OnAdShow(IntersititialAd ad);
        void OnError(IntersititialAd ad, Error error);
        void OnIntersititialAdLoad(IntersititialAd ad);
        void OnSkippedVideo(IntersititialAd ad);
        void OnVideoComplete(IntersititialAd ad);
        void OnVideoError(IntersititialAd ad, Error error);
    }

    /// <summary>
    /// Here only load, show, video complete and close reach the listener. The Sigmob SDK also
    /// reports clicks, errors and skipped videos through the other listener methods.
    /// </summary>
    public class RewardVideoAd : StandInAd
    {
        private IRewardVideoAdListener listener;

        public string PlacementId { get; }

        public RewardVideoAd(Request request) : base("Sigmob reward", request.PlacementId) { PlacementId = request.PlacementId; }

        public void SetRewardAdListener(IRewardVideoAdListener rewardListener) { listener = rewardListener; }
        public void LoadRewardVideoAd() { Load(); }
        public bool Ready() => loaded;
        public void ShowRewardVideoAd() { Show(); }

        protected override void OnLoaded() { listener.OnRewardVideoAdLoad(this); }
        protected override void OnShown() { listener.OnAdShow(this); }
        protected override void OnVideoComplete() { listener.OnVideoComplete(this); }
        protected override void OnClosed() { listener.OnAdClose(this, new RewardInfo { IsCompletedView = !UserSkips }); }
    }

    public class IntersititialAd : StandInAd
    {
        private IIntersititialAdListener listener;

        public string PlacementId { get; }

        public IntersititialAd(Request request) : base("Sigmob interstitial", request.PlacementId) { PlacementId = request.PlacementId; }

        public void SetIntersititialAdListener(IIntersititialAdListener adListener) { listener = adListener; }
        public void LoadIntersititialAd() { Load(); }
        public bool Ready() => loaded;
        public void ShowIntersititialAd() { Show(); }

        protected override void OnLoaded() { listener.OnIntersititialAdLoad(this); }
        protected override void OnShown() { listener.OnAdShow(this); }
        protected override void OnVideoComplete() { listener.OnVideoComplete(this); }
        protected override void OnClosed() { listener.OnAdClose(this); }
    }
}
