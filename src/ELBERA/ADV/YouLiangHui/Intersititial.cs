/*
 * Wraps three interstitial slots on the YouLiangHui network: non-video, video and full-screen.
 * Their load state is kept in the static isLoaded array, indexed 0, 1 and 2 and shared by all
 * instances. Each Load method clears its flag and builds a new ad whose listener carries the
 * index, and OnAdLoaded sets the flag. Show calls pass through InnerShowAd, which shows only a
 * loaded ad and otherwise reloads slot 0 or 1 and shows a toast. The full-screen listener also
 * holds this component: it shows the ad as soon as it loads and reports each display to the
 * server.
 */
using ToastPlugin;
using Tencent.GDT;
using UnityEngine;
using ELBERA.ADV;

namespace ELBERA.ADV.YouLiangHui
{
/// <summary>
/// 这个示例演示了如何在应用中使用插屏广告
/// 
/// 插屏广告简介：
/// 插屏广告以弹窗形式出现，嵌套在应用内容中（通常会出现于应用开屏、两个场景中间或游戏关卡间歇），
/// 并覆盖整个应用界面。包括静态图片广告和视频广告。您可以选择在插屏广告展示的时机以全屏或半屏形式弹出广告。
/// 
/// 接入步骤：
/// 1. 加载广告：调用UnifiedInterstitialAd的构造方法构建插屏广告对象，通过传入Context、插屏广告位id和UnifiedInterstitialAdListener的实例创建；
/// 接着调用UnifiedInterstitialAd的LoadAd方法加载广告。
/// 2. 展示插屏广告：1）根据广告加载的回调接口UnifiedInterstitialAdListener.OnAdLoaded回调的广告类型，判断是视频类型
/// 还是非视频类型的插屏广告。2）对于广告类型为视频或者图文（非视频）的插屏广告，调用UnifiedInterstitialAd的show方法弹出插屏广告。 
/// 3. 根据广告所处生命周期，实现对应的回调接口UnifiedInterstitialAdListener的方法
/// 
/// 使用说明:
/// 1. 使用此Demo，需要将优量汇移动联盟的Unity插件导入项目中，并在AndroidManifest.xml文件的application节点增加优量汇移动联盟
/// 渲染页面需要的Activity
/// 2. 使用此Demo，需要修改Constants类中的广告位id为你所需要的广告位id，参见Constants文件方法调用说明
/// </summary>
public class Intersititial : MonoBehaviour
{

    /**
     * 记录各广告是否已完成加载，下标同监听的index（0无视频，1视频，2全屏）
     */
    private static bool[] isLoaded = new bool[3];

    /// <summary>
    /// Set in Awake, so with several components the last one to wake wins.
    /// </summary>
    public static Intersititial Instance;
    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 拉取无视频的插屏广告
    /// </summary>
    private UnifiedInterstitialAd noVideoAd;
    /// <summary>
    /// The flag is cleared before the new ad is built, so a show attempt before OnAdLoaded is
    /// refused. This slot takes its id from Constants, while the other two use YFAdvID.
    /// </summary>
    public void LoadNoVideoAd()
    {
        isLoaded[0] = false;
        //测试时一定要使用测试广告位ID，否则因IP、安卓ID等可能产生异常无广告返回或者产生无效点击，可能导致账号封停
        noVideoAd = new UnifiedInterstitialAd(Constants.intersititialNoVideoPosId);
        // Index 0 ties this listener's OnAdLoaded to isLoaded[0].
        noVideoAd.SetListener(new UnifiedInterstitialAdListener(0));
        noVideoAd.LoadAd();
    }

    /// <summary>
    /// 展示无视频的插屏广告
    /// </summary>
    public void ShowNoVideoAd()
    {
        InnerShowAd(noVideoAd, false, 0);
    }

    /// <summary>
    /// 包含视频的插屏广告
    /// </summary>
    private UnifiedInterstitialAd videoAd;
    public void LoadVideoAd()
    {
        isLoaded[1] = false;
        //测试时一定要使用测试广告位ID，否则因IP、安卓ID等可能产生异常无广告返回或者产生无效点击，可能导致账号封停
        videoAd = new UnifiedInterstitialAd(YFAdvID.ylh_intersititialVideoPosId);
        // Index 1 ties this listener's OnAdLoaded to isLoaded[1].
        videoAd.SetListener(new UnifiedInterstitialAdListener(1));
        videoAd.LoadAd();
    }

    public void ShowVideoAd()
    {
        InnerShowAd(videoAd, false, 1);
    }

    private UnifiedInterstitialAd fullScreenVideoAd;
    public void LoadFullScreenVideoAd()
    {
        isLoaded[2] = false;
        // SDK支持加载Portrait和Landscape的全屏插屏广告，建议使用独立的广告位ID
        // 排列方向为portrait的全屏插屏广告
        fullScreenVideoAd = new UnifiedInterstitialAd(YFAdvID.ylh_intersititialFullScreenVideoPosId);

        // This constructor sets index 2 and keeps the component, which turns on the show-on-load
        // behaviour in OnAdLoaded.
        fullScreenVideoAd.SetListener(new UnifiedInterstitialAdListener(this));
        // 该函数必须在LoadAD前调用
        fullScreenVideoAd.SetVideoMuted(false);
        // 全屏类型的插屏广告必须使用loadFullScreenAD, 否则会导致广告程序尺寸计算错误
        fullScreenVideoAd.LoadFullScreenAd();
    }

    public void ShowFullScreenVideoAd()
    {
        InnerShowAd(fullScreenVideoAd, true, 2);
    }

    /// <summary>
    /// Refuses when the ad is null or its flag is false. Example: calling ShowVideoAd before any
    /// load finds videoAd null; it starts LoadVideoAd, which clears isLoaded[1], so the second
    /// toast text replaces the first. For the full-screen slot nothing is reloaded and only the
    /// toast appears.
    /// </summary>
    private void InnerShowAd(UnifiedInterstitialAd ad, bool isFullScreen, int index)
    {
        if (ad == null || !isLoaded[index])
        {
            string toastText = "请先加载广告";
            if (index == 0)
            {
                LoadNoVideoAd();
            }
            else if (!isFullScreen)
            {
                LoadVideoAd();
            }
            if (!isLoaded[index])
            {
                toastText = "等待广告加载完成";
            }
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
            return;
        }
        // ECPM values are logged before showing.
        Debug.unityLogger.Log(Constants.tagForLog, "ecpm=" + ad.GetECPM());
        Debug.unityLogger.Log(Constants.tagForLog, "ecpm level=" + ad.GetECPMLevel());
        // The full-screen slot needs ShowFullScreenAd to match its LoadFullScreenAd; the other
        // slots use Show.
        if (isFullScreen)
        {
            ad.ShowFullScreenAd();
            return;
        }
        ad.Show();
    }

    class UnifiedInterstitialAdListener : IUnifiedInterstitialAdListener
    {
        private Intersititial intersititial;

        /// <summary>
        /// Defaults to 0; the int constructor sets 0 or 1, the component constructor sets 2.
        /// </summary>
        private int index = 0;//记录调用
        public UnifiedInterstitialAdListener(Intersititial i)
        {
            this.intersititial = i;
            index = 2;
        }

        public UnifiedInterstitialAdListener(int i)
        {
            index = i;
        }


        /// <summary>
        /// 当广告加载完毕
        /// </summary>
        public void OnAdLoaded()
        {
            // The flag is set before the auto-show below, so InnerShowAd's check passes.
            Intersititial.isLoaded[index] = true;
            string toastText = "OnAdLoaded";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
            // Only listeners built with the component, which means the full-screen slot, show
            // immediately on load.
            if (intersititial != null)
            {
                intersititial.ShowFullScreenVideoAd();
            }
        }

        /// <summary>
        /// 当广告加载失败
        /// </summary>
        /// <param name="error">错误信息</param>
        public void OnError(AdError error)
        {
            string toastText = "OnError" + error.GetErrorMsg();
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        /// <summary>
        /// 广告显示时回调
        /// </summary>
        public void OnAdShown()
        {
            string toastText = "OnAdShown";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
            // Only full-screen displays are reported to the server here.
            if (index == 2)
            {
                
                UnitySingleton<HttpWork>.Instance.AddAdvertToServer(YFAdvID.ylh_intersititialFullScreenVideoPosId, "优量汇", "插屏");
            }
        }

        /// <summary>
        /// 广告曝光回调，开发者可以利用此回调来计算真实展现量
        /// 仅适用于Android
        /// </summary>
        public void OnAdExposured()
        {
            string toastText = "OnAdExposured";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        /// <summary>
        /// 广告被点击回调
        /// </summary>
        public void OnAdClicked()
        {
            string toastText = "OnAdClicked";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        /// <summary>
        /// 当点击了广告，并且打开的页面离开了本应用返回调
        /// 仅适用于Android
        /// </summary>
        public void OnAdLeaveApp()
        {
            string toastText = "OnAdLeaveApp";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }
        /// <summary>
        /// 当广告关闭时回调
        /// Android,iOS有不同的关闭方式和调用方式
        /// </summary>
        public void OnAdClosed()
        {
            string toastText = "OnAdClosed";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }
        /// <summary>
        /// 视频广告渲染成功时回调
        /// </summary>
        public void OnAdRenderSuccess()
        {
            string toastText = "OnAdRenderSuccess";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        /// <summary>
        /// 视频广告渲染失败时回调
        /// </summary>
        public void OnAdRenderFail()
        {
            string toastText = "OnAdRenderFail";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        /// <summary>
        /// 视频缓存成功时回调
        /// </summary>
        public void OnVideoCached()
        {
            string toastText = "OnVideoCached";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        /// <summary>
        /// 当视频初始化时回调
        /// </summary>
        public void OnVideoInit()
        {
            string toastText = "OnVideoInit";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        /// <summary>
        /// 当视频加载时回调
        /// </summary>
        public void OnVideoLoading()
        {
            string toastText = "OnVideoLoading";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        /// <summary>
        /// 当视频开始播放时回调
        /// </summary>
        public void OnVideoStarted()
        {
            string toastText = "OnVideoStarted";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        /// <summary>
        /// 当视频暂停播放时回调
        /// </summary>
        public void OnVideoPaused()
        {
            string toastText = "OnVideoPaused";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        /// <summary>
        /// 视频播放完毕时回调
        /// </summary>
        public void OnVideoCompleted()
        {
            string toastText = "OnVideoCompleted";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        /// <summary>
        /// 视频请求或者初始化失败回调
        /// </summary>
        public void OnVideoError()
        {
            string toastText = "OnVideoError";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        /// <summary>
        /// 点击视频广告详情时回调
        /// </summary>
        public void OnVideoDetailPageShown()
        {
            string toastText = "OnVideoDetailPageShown";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }

        /// <summary>
        /// 从视频广告详情页返回时回调
        /// </summary>
        public void OnVideoDetailPageClosed()
        {
            string toastText = "OnVideoDetailPageClosed";
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
        }
    }

    
}
}
