/*
 * Wraps the Sigmob advertising SDK (Wind.Advertisements) for one Unity scene object, handling a
 * rewarded video placement and a full-screen interstitial placement. Awake stores the component in
 * a static Instance and initializes the SDK, building one request per placement. The Load methods
 * then create a fresh ad object from that request and attach a nested listener. The Show methods
 * play an ad that is ready, or start a load if no ad exists. The listeners hold no reference to
 * the manager, so they go through Instance to drop the ad after a close or an error and, on close,
 * to load the next one; a completed rewarded view also asks YFAdvMgr to grant the reward.
 */
using UnityEngine;
using UnityEngine.UI;
using Wind.Advertisements;

namespace ELBERA.ADV.Sigmob
{
    public class SigmobAdMgr : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so if several instances exist the last one awakened wins; both listeners
        /// read it when callbacks fire, so it must be non-null by then.
        /// </summary>
        public static SigmobAdMgr Instance;
        /// <summary>
        /// Shows a notice when a Show method is called before any ad exists; it must be assigned,
        /// because both Show methods write to it on that path.
        /// </summary>
        public Text information;
        private void Awake()
        {
            Instance = this;
            InitSDK();
        }
        //初始化
        public void InitSDK()
        {
            Advertisement.RequestPermissionIfNecessary();/*android 6.0 动态请求权限*/
            Advertisement.SetUserGDPRConsentStatus(ConsentStatus.WindConsentAccepted);/*设置是否已获得用户的合规使用同意*/
            Advertisement.SetIsAgeRestrictedUser(AgeRestrictedStatus.WindAgeRestrictedStatusYES);/*设置该应用是否面向未成年人*/
            // The SDK is initialized before the requests are built; the Load methods read
            // reward_request and inter_request, so they only work after this method has run.
            Advertisement.init(YFAdvID.sigmob_ID, YFAdvID.sigmob_Secret, false);
            //广告请求对象
            reward_request = new Request();
            reward_request.PlacementId = YFAdvID.sigmob_rewardVideoPosId;
            reward_request.UserId = "yfyx_jili";

            inter_request = new Request();
            inter_request.PlacementId = YFAdvID.sigmob_intersititialVideoPosId;
            inter_request.UserId = "yfyx_quanping";
        }
        #region rewardVideo
        private RewardVideoAd rewardVideoAd;
        //加载广告
        public void LoadRewardVeido()
        {
            // Any previous ad object is dropped before a new one is created, so each load gets a
            // fresh ad and a fresh listener.
            if(rewardVideoAd != null)
            {
                DisposeRewardAds();
            }
            rewardVideoAd = new RewardVideoAd(reward_request);
            rewardVideoAd.SetRewardAdListener(new RewardVideoAdListener());
            rewardVideoAd.LoadRewardVideoAd();
        }
        //激励视频广告监听
        private sealed class RewardVideoAdListener : IRewardVideoAdListener
        {
            public void OnAdClick(RewardVideoAd ad)
            {
                Debug.Log("SigmobUnityPlugin -- OnAdClick  ---- " + ad.PlacementId);
            }
            public void OnAdClose(RewardVideoAd ad, RewardInfo info)
            {
                Debug.Log("SigmobUnityPlugin -- OnAdClose  ---- " + ad.PlacementId + " IsCompletedView ----- " + info.IsCompletedView);
                // The steps run in order: the ad reference is cleared, the server is told of the
                // close, a new ad is loaded, and only then is the reward granted. If
                // IsCompletedView is false, for example after a skip, the ad reloads without a
                // reward.
                SigmobAdMgr.Instance.DisposeRewardAds();
                YFAdvMgr.Instance.CloseAdToServer("");
                //重新拉取数据
                SigmobAdMgr.Instance.LoadRewardVeido();
                if (info.IsCompletedView)
                {
                    YFAdvMgr.Instance.CallReward();
                }
            }
            public void OnAdShow(RewardVideoAd ad)
            {
                Debug.Log("SigmobUnityPlugin -- OnAdShow  ---- " + ad.PlacementId);
            }
            public void OnError(RewardVideoAd ad, Error error)
            {
                Debug.Log("SigmobUnityPlugin -- OnError  ---- " + ad.PlacementId + ", error -- " + error.ToString());
                // Clearing the reference on error means the next ShowRewardAd finds null and
                // starts a new load instead of retrying this failed ad.
                SigmobAdMgr.Instance.DisposeRewardAds();
            }

            public void OnRewardVideoAdLoad(RewardVideoAd ad)
            {
                Debug.Log("SigmobUnityPlugin -- OnRewardVideoAdLoad  ---- " + ad.PlacementId);
            }

            public void OnSkippedVideo(RewardVideoAd ad)
            {
                Debug.Log("SigmobUnityPlugin -- OnSkippedVideo  ---- " + ad.PlacementId);
            }

            public void OnVideoComplete(RewardVideoAd ad)
            {
                Debug.Log("SigmobUnityPlugin -- OnVideoComplete  ---- " + ad.PlacementId);
            }

            public void OnVideoError(RewardVideoAd ad, Error error)
            {
                Debug.Log("SigmobUnityPlugin -- OnVideoError  ---- " + ad.PlacementId + ", error -- " + error.ToString());
            }
        }
        //显示广告
        public void ShowRewardAd()
        {
            // A null ad means none was loaded, or the last one closed or failed. The call starts a
            // load and returns, so the caller must call again once loading finishes.
            if (rewardVideoAd == null)
            {
                Debug.LogError("请先加载广告");
                LoadRewardVeido();
                information.text = "请先加载广告";
                return;
            }
            // If the ad exists but is not yet ready, the call does nothing and shows no message.
            if (rewardVideoAd.Ready())
            {
                /*展示激励视频广告*/
                rewardVideoAd.ShowRewardVideoAd();
            }
        }
        //销毁广告
        public void DisposeRewardAds()
        {
            // Only drops the reference; nothing is called on the ad object itself.
            if (rewardVideoAd != null)
            {
                rewardVideoAd = null;
            }
        }
        #endregion
        #region 全屏视频广告
        private IntersititialAd intersititialAd;
        //加载广告
        public void LoadIntersititialAd()
        {
            if (intersititialAd != null)
            {
                DisposeIntersititialAds();
            }
            intersititialAd = new IntersititialAd(inter_request);
            intersititialAd.SetIntersititialAdListener(new IntersititialAdListener());
            intersititialAd.LoadIntersititialAd();
        }
        /// <summary>
        /// 全屏视频广告监听
        /// </summary>
        private sealed class IntersititialAdListener : IIntersititialAdListener
        {
            public void OnAdClick(IntersititialAd ad)
            {
                Debug.Log("SigmobUnityPlugin -- OnAdClick  ---- " + ad.PlacementId);
            }

            public void OnAdClose(IntersititialAd ad)
            {
                Debug.Log("SigmobUnityPlugin -- OnAdClose  ---- " + ad.PlacementId);
                // Unlike the rewarded listener, closing here grants nothing and notifies no
                // server; it only replaces the ad with a freshly loaded one.
                SigmobAdMgr.Instance.DisposeIntersititialAds();
                SigmobAdMgr.Instance.LoadIntersititialAd();
            }

            public void OnAdShow(IntersititialAd ad)
            {
                Debug.Log("SigmobUnityPlugin -- OnAdShow  ---- " + ad.PlacementId);
            }

            public void OnError(IntersititialAd ad, Error error)
            {
                Debug.Log("SigmobUnityPlugin -- OnError  ---- " + ad.PlacementId + ", error -- " + error.ToString());
                // No reload follows an error here; the next ShowIntersititialAd call sees null and
                // starts the load.
                SigmobAdMgr.Instance.DisposeIntersititialAds();
            }

            public void OnIntersititialAdLoad(IntersititialAd ad)
            {
                Debug.Log("SigmobUnityPlugin -- OnIntersititialAdLoad  ---- " + ad.PlacementId);
            }

            public void OnSkippedVideo(IntersititialAd ad)
            {
                Debug.Log("SigmobUnityPlugin -- OnSkippedVideo  ---- " + ad.PlacementId);
            }

            public void OnVideoComplete(IntersititialAd ad)
            {
                Debug.Log("SigmobUnityPlugin -- OnVideoComplete  ---- " + ad.PlacementId);
            }

            public void OnVideoError(IntersititialAd ad, Error error)
            {
                Debug.Log("SigmobUnityPlugin -- OnVideoError  ---- " + ad.PlacementId + ", error -- " + error.ToString());
            }
        }
        public void ShowIntersititialAd()
        {
            if (intersititialAd == null)
            {
                Debug.LogError("请先加载广告");
                LoadIntersititialAd();
                information.text = "请先加载广告";
                return;
            }
            if (intersititialAd.Ready())
            {
                /*展示全屏视频广告*/
                intersititialAd.ShowIntersititialAd();
            }
        }
        //销毁广告
        public void DisposeIntersititialAds()
        {
            if (intersititialAd != null)
            {
                intersititialAd = null;
            }
        }
        #endregion

        /// <summary>
        /// Both teardown hooks clear the two ad references; Instance still points to this component
        /// afterward.
        /// </summary>
        private void OnDestroy()
        {
            DisposeRewardAds();
            DisposeIntersititialAds();
        }

        private void OnApplicationQuit()
        {
            DisposeRewardAds();
            DisposeIntersititialAds();
        }
        #region 广告请求对象

        /// <summary>
        /// Built once in InitSDK and reused by every load for its placement.
        /// </summary>
        Request reward_request;
        Request inter_request;

        #endregion
    }

}
