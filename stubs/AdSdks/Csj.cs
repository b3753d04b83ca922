/*
 * Stand-in for the CSJ (穿山甲) SDK that ChangShangJia.Example wraps, not the SDK: plainly named
 * types for what Example needs; ads as in StandInAd. A banner or feed ad stays shown until Close.
 */
using AdSdkStandIns;
using UnityEngine;

namespace Csj
{
    public enum CsjAdKind { Splash, RewardVideo, FullScreenVideo, Banner, Feed }

    public static class CsjSdk
    {
        public static void Init(string appId) { Debug.Log("[CSJ stand-in] init " + appId); }
    }

    public interface ICsjAdListener
    {
        void OnLoaded(CsjAd ad);
        void OnShown(CsjAd ad);
        void OnVideoComplete(CsjAd ad);
        void OnClosed(CsjAd ad);
    }

    public class CsjAd : StandInAd
    {
        private readonly ICsjAdListener listener;

        public CsjAdKind Kind { get; }

        public CsjAd(CsjAdKind kind, string codeId, ICsjAdListener adListener) : base("CSJ " + kind, codeId)
        {
            Kind = kind;
            listener = adListener;
        }

        public new void Load() { base.Load(); }

        public new void Show()
        {
            if (Kind != CsjAdKind.Banner && Kind != CsjAdKind.Feed) { base.Show(); return; }
            Log("shown");
            OnShown();
        }

        public new void Close() { base.Close(); }

        public void Dispose() { Log("disposed"); }

        protected override void OnLoaded() { listener.OnLoaded(this); }
        protected override void OnShown() { listener.OnShown(this); }
        protected override void OnVideoComplete() { listener.OnVideoComplete(this); }
        protected override void OnClosed() { listener.OnClosed(this); }
    }
}
