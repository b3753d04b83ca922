/*
 * Tests the scene's ad manager end to end, one network or path at a time. Each test drives the
 * scene through Do, then counts lines the SDK classes wrote to the captured console and reads the
 * ad records the local server kept, through Logged and Shows. Rewards are counted by a callback
 * that the constructor registers on a freshly loaded scene. Some tests set StandInAd.UserSkips so
 * that shown ads close without paying a reward; the base constructor sets it back to false before
 * each test.
 */
using AdSdkStandIns;
using ELBERA.ADV;
using ELBERA.ADV.Sigmob;
using ELBERA.ADV.YouLiangHui;
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class AdTests : SceneTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so the count starts at zero every time.
    /// </summary>
    int rewards;
    /// <summary>
    /// Kept in a field so that the alternation test can pass the same delegate to
    /// RemoveRewardCloseCallBack that was added here.
    /// </summary>
    readonly System.Action reward;

    public AdTests()
    {
        reward = () => rewards++;
        // The base constructor has already run, so scene and scene.ads exist at this point.
        scene.ads.AddRewardCloseCallBack(reward);
    }

    [Fact]
    public void At_start_the_ad_settings_come_from_the_server_and_start_both_sdks()
    {
        Assert.Equal("5000001", YFAdvID.csj_appid);
        // The expected ids are the ones the server's ad settings hold; each SDK's init line must
        // appear exactly once.
        Assert.Equal(new[] { "945000001", "887000001" }, new[] { scene.ads.csj_rewardid, scene.ads.csj_splashid });
        Assert.Equal(new[] { "1100000001", "6000000001", "8000000001" }, new[] { scene.ads.ylh_appid, scene.ads.ylh_rewardid, scene.ads.ylh_splashid });
        Assert.Equal(1, Logged("[CSJ stand-in] init 5000001"));
        Assert.Equal(1, Logged("[GDT stand-in] init 1100000001"));
    }

    [Fact]
    public void Reward_ads_alternate_csj_and_ylh_and_reward_on_close()
    {
        // Each wait gives the ad time to load, show and close. The first show goes to 穿山甲 and
        // saves rewardtype 1, the second goes to 优量汇 and saves 0, so the saved type picks the next
        // network.
        Do("send YFAdvMgr RewardAD", "wait 0.1");
        Assert.True(Shows("穿山甲", "激励").Single().closed);
        Assert.Equal(1, rewards);
        Assert.Equal(1, PlayerPrefs.GetInt("rewardtype"));
        Do("send YFAdvMgr RewardAD", "wait 0.1");
        Assert.True(Shows("优量汇", "激励").Single().closed);
        Assert.Equal(2, rewards);
        Assert.Equal(0, PlayerPrefs.GetInt("rewardtype"));
        // Two more shows alternate again, making 4 closed records in all (1 + 1 + 2), but rewards
        // stays at 2 because skipped ads pay nothing.
        StandInAd.UserSkips = true;
        Do("send YFAdvMgr RewardAD", "wait 0.1", "send YFAdvMgr RewardAD", "wait 0.1");
        Assert.Equal(4, Shows("穿山甲", "激励").Concat(Shows("优量汇", "激励")).Count(s => s.closed));
        Assert.Equal(2, rewards);
        StandInAd.UserSkips = false;
        // Once the callback is removed, the fifth show goes to 穿山甲 again (its third close) and
        // rewards still stays at 2.
        scene.ads.RemoveRewardCloseCallBack(reward);
        Do("send YFAdvMgr RewardAD", "wait 0.1");
        Assert.Equal(3, Shows("穿山甲", "激励").Count(s => s.closed));
        Assert.Equal(2, rewards);
    }

    [Fact]
    public void Sigmob_baidu_and_kuaishou_reward_ads()
    {
        // A single load call starts loading on all three networks; the 百度 and 快手 loads appear only
        // as logged calls with their ids.
        scene.ads.LoadExpressRewardAd();
        Assert.Equal(1, Logged("[Sigmob reward stand-in] sigmob-reward loading"));
        Assert.Equal(1, Logged("LoadBaiDuReward(baidu-reward)"));
        Assert.Equal(1, Logged("LoadKsRewardAd(90000001)"));
        // Sigmob needs the wait to finish loading before ShowExpressRewardAd can show it; closing
        // it pays one reward.
        Do("wait 0.1", "send YFAdvMgr ShowExpressRewardAd Sigmob", "wait 0.1");
        Assert.True(Shows("sigmob", "激励").Single().closed);
        Assert.Equal(1, rewards);
        Do("send YFAdvMgr ShowExpressRewardAd BaiDu", "send YFAdvMgr ShowExpressRewardAd KuaiShou", "wait 0.1");
        // 百度 and 快手 shows are recorded with their ad ids, in that order.
        Assert.Equal(new[] { "baidu-reward", "90000001" }, Shows("百度", "激励").Concat(Shows("快手", "激励")).Select(s => s.adverid));
        Assert.Equal(1, Logged("ShowBaiDuReward(baidu-reward)"));
        Assert.Equal(1, Logged("ShowKuaiShouRewardAdv(90000001)"));
    }

    [Fact]
    public void The_splash_shows_after_3_seconds_and_alternates_csj_and_ylh()
    {
        // over counts the runs of the splash-over callback.
        int over = 0;
        scene.ads.AddSplashOverCallBack(() => over++);
        Assert.True(scene.ads.AwakeLogo.activeSelf);
        // By 1.6 s after load, the 穿山甲 splash has shown, the logo is hidden and the callback has
        // run once.
        Do("wait 1.6");
        Assert.Equal(1, Logged("[CSJ Splash stand-in] 887000001 shown"));
        Assert.True(scene.ads.isSplashAdShow);
        Assert.False(scene.ads.AwakeLogo.activeSelf);
        Assert.Equal(1, over);

        // Reloading reads the saved splashtype, so this second launch shows the 优量汇 splash, which
        // leaves splashtype at 0.
        scene = Scene.Load();
        Do("wait 1.6");
        Assert.Equal(1, Logged("[GDT splash stand-in] 8000000001 closed"));
        Assert.Equal(0, PlayerPrefs.GetInt("splashtype"));
    }

    [Fact]
    public void Full_screen_ads_load_and_show_on_each_network()
    {
        // The 百度 load is logged at once. The 穿山甲 full-screen ad shows, Sigmob loads and an 优量汇
        // interstitial is recorded only after the wait.
        scene.ads.LoadExpressFullScreenVideoAd();
        Assert.Equal(1, Logged("LoadBaiDuIntersititialAd(baidu-interstitial)"));
        Do("wait 0.1");
        Assert.Equal(1, Logged("[CSJ FullScreenVideo stand-in] csj-fullscreen shown"));
        Assert.Equal(1, Logged("[Sigmob interstitial stand-in] sigmob-interstitial loaded"));
        Assert.Equal("ylh-interstitial-fullscreen", Shows("优量汇", "插屏").Single().adverid);
        // After showing on every AdvManufacturer value, 穿山甲 has shown twice and 优量汇 has three
        // interstitial records in all.
        foreach (AdvManufacturer network in System.Enum.GetValues<AdvManufacturer>())
        {
            scene.ads.ShowExpressFullScreenVideoAd(network);
        }
        Do("wait 0.1");
        Assert.Equal(2, Logged("[CSJ FullScreenVideo stand-in] csj-fullscreen shown"));
        Assert.Equal(3, Shows("优量汇", "插屏").Length);
        Assert.Equal(1, Logged("[Sigmob interstitial stand-in] sigmob-interstitial shown"));
        Assert.Equal(1, Logged("ShowBaiDuIntersititialAd()"));
        Assert.Equal(1, Logged("ShowKuaiShouInterstitialAd(90000002)"));
    }

    [Fact]
    public void Banners_show_and_close_and_the_ylh_one_closes_itself_past_the_limit()
    {
        scene.ads.LoadExpressBannerAd();
        scene.ads.ShowExpressBannerAd(AdvManufacturer.ChangShangJia);
        Do("wait 0.1");
        scene.ads.CloseBannerAd(AdvManufacturer.ChangShangJia);
        // The load and the show together log two shown lines, and the close brings the closed
        // lines to two.
        Assert.Equal(2, Logged("[CSJ Banner stand-in] csj-banner shown"));
        Assert.Equal(2, Logged("[CSJ Banner stand-in] csj-banner closed"));

        // The first 优量汇 banner logs no close line. The second show adds a record, and two closed
        // lines then appear.
        Do("send YFAdvMgr ShowExpressBannerAd YouLiangHui", "wait 0.1");
        Assert.Single(Shows("优量汇", "banner"));
        Assert.Equal(0, Logged("ylh-banner closed"));
        Do("send YFAdvMgr ShowExpressBannerAd YouLiangHui", "wait 0.1");
        Assert.Equal(2, Shows("优量汇", "banner").Length);
        Assert.Equal(2, Logged("ylh-banner closed"));
    }

    [Fact]
    public void Feed_ads_show_and_clear_ad_disposes_them()
    {
        scene.ads.LoadExpressFeedAd();
        scene.ads.ShowExpressFeedAd();
        // The load and the show each log one feed show; ClearAd then disposes the feed once.
        Do("wait 0.1", "send YFAdvMgr ClearAd");
        Assert.Equal(2, Logged("[CSJ Feed stand-in] csj-feed shown"));
        Assert.Equal(1, Logged("[CSJ Feed stand-in] csj-feed disposed"));
    }

    [Fact]
    public void The_android_callbacks_reach_the_server_and_the_rewards()
    {
        // These messages act as callbacks from the Android side. CallReward pays one reward, and
        // the two AddFullAdToServer calls leave one 百度 and one 快手 interstitial record with their
        // ids.
        Do("send YFAdvMgr CallReward 0", "send YFAdvMgr AddFullAdToServer x,3", "send YFAdvMgr AddFullAdToServer x,5");
        Assert.Equal(1, rewards);
        Assert.Equal("baidu-interstitial", Shows("百度", "插屏").Single().adverid);
        Assert.Equal("90000002", Shows("快手", "插屏").Single().adverid);
        // CloseAdToServer marks the 快手 record closed.
        Do("send YFAdvMgr CloseAdToServer 0");
        Assert.True(Shows("快手", "插屏").Single().closed);
    }

    [Fact]
    public void Sigmob_loads_shows_reloads_and_drops_its_ads()
    {
        // The Sigmob manager sits on the same object as the ads manager; its init was logged at
        // scene start.
        SigmobAdMgr sigmob = scene.ads.GetComponent<SigmobAdMgr>();
        Assert.Equal(1, Logged("[Sigmob stand-in] init sigmob-app"));
        // Showing before any load logs the not-loaded error for both ads and writes the same text
        // to information.
        sigmob.ShowRewardAd();
        sigmob.ShowIntersititialAd();
        Assert.Equal(2, Logged("Error: 请先加载广告"));
        Assert.Equal("请先加载广告", sigmob.information.text);
        Do("wait 0.1");
        // After loading, the reward show pays one reward, and both ads reload, so each loading
        // line has been logged twice.
        sigmob.ShowRewardAd();
        sigmob.ShowIntersititialAd();
        Assert.Equal(1, rewards);
        Assert.Equal(2, Logged("sigmob-reward loading"));
        Assert.Equal(2, Logged("sigmob-interstitial loading"));
        // With UserSkips set, the reloaded reward ad closes without paying, and rewards stays at
        // 1.
        StandInAd.UserSkips = true;
        Do("wait 0.1");
        sigmob.ShowRewardAd();
        Assert.Equal(2, Logged("sigmob-reward closed"));
        Assert.Equal(1, rewards);
        // After Application.Quit, a show finds no loaded ad and logs the error a third time.
        Application.Quit();
        sigmob.ShowRewardAd();
        Assert.Equal(3, Logged("Error: 请先加载广告"));
    }

    [Fact]
    public void Ylh_interstitials_wait_for_their_load()
    {
        Intersititial ads = scene.ads.GetComponent<Intersititial>();
        // Showing before loading only toasts a wait message. Each kind then shows once after its
        // load and a wait; the full-screen one shows without any show call.
        ads.ShowNoVideoAd();
        Assert.Equal(1, Logged("[Toast] 等待广告加载完成"));
        ads.LoadNoVideoAd();
        Do("wait 0.1");
        ads.ShowNoVideoAd();
        ads.LoadVideoAd();
        Do("wait 0.1");
        ads.ShowVideoAd();
        ads.LoadFullScreenVideoAd();
        Do("wait 0.1");
        Assert.Equal(1, Logged("ylh-interstitial-novideo shown"));
        Assert.Equal(1, Logged("ylh-interstitial-video shown"));
        Assert.Equal(1, Logged("ylh-interstitial-fullscreen shown"));
    }

    [Fact]
    public void The_ylh_banner_loads_shows_and_closes()
    {
        BannerExample banner = scene.ads.GetComponent<BannerExample>();
        // The load-and-show call logs an exposure, and the close logs OnAdClosed.
        banner.LoadAndShowBanner();
        Do("wait 0.1");
        banner.CloseBannerAdView();
        Assert.Equal(1, Logged("YLH: OnAdExposured"));
        Assert.Equal(1, Logged("YLH: OnAdClosed"));
    }

    /// <summary>
    /// Counter overrides Run only to count how often it is called.
    /// </summary>
    class Counter : Tencent.GDT.Runnable
    {
        public int runs;

        public override void Run() { runs++; }
    }

    [Fact]
    public void A_java_call_of_run_runs_the_subclass()
    {
        Counter counter = new Counter();
        // Calling "run" by name with no arguments, as Java would, reaches the override.
        counter.Invoke("run", new object[0]);
        Assert.Equal(1, counter.runs);
    }

    [Fact]
    public void The_server_calls_ask_add_and_close()
    {
        // Nullable, so that a callback that never ran stays null and can be told apart from false.
        bool? canShow = null, added = null, closed = null;
        HttpWork http = UnitySingleton<HttpWork>.Instance;
        // The add stores the record's uuid as scene.ads.RewardUUID; CloseAdvertToServer later
        // closes the record with that uuid.
        http.GetCanShowAd("快手", "激励", ok => canShow = ok);
        http.AddAdvertToServer("ks-1", "快手", "激励", ok => added = ok);
        Do("wait 0.1");
        Assert.Equal(Shows("快手", "激励").Single().uuid, scene.ads.RewardUUID);
        http.CloseAdvertToServer(ok => closed = ok);
        Do("wait 0.1");
        Assert.Equal(new bool?[] { true, true, true }, new[] { canShow, added, closed });
        Assert.True(Shows("快手", "激励").Single().closed);

        // A second close reports false.
        http.CloseAdvertToServer(ok => closed = ok);
        Do("wait 0.1");
        Assert.False(closed);
    }

    [Fact]
    public void A_refused_can_show_shows_no_ad()
    {
        // Five earlier 穿山甲 reward records are enough for the can-show check to refuse, so RewardAD
        // shows nothing and rewardtype stays 0.
        for (int i = 0; i < 5; i++) { UnitySingleton<HttpWork>.Instance.AddAdvertToServer("x", "穿山甲", "激励"); }
        Do("wait 0.1", "send YFAdvMgr RewardAD", "wait 0.1");
        Assert.Equal(0, Logged("[CSJ RewardVideo stand-in]"));
        Assert.Equal(0, PlayerPrefs.GetInt("rewardtype"));
    }

    [Fact]
    public void Without_the_server_ads_stay_off_and_the_logo_goes_at_4_5_seconds()
    {
        // The proxy is pointed at a free port with nothing listening, so every server request
        // fails; finally restores it so later tests reach the server.
        IWebProxy served = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + FreePort());
        try
        {
            // The log is cleared so that only output from this reload is counted.
            log.GetStringBuilder().Clear();
            scene = Scene.Load();
            int over = 0;
            bool? canShow = null;
            scene.ads.AddSplashOverCallBack(() => over++);
            UnitySingleton<HttpWork>.Instance.GetCanShowAd("快手", "激励", ok => canShow = ok);
            Do("send YFAdvMgr RewardAD", "wait 2.2");
            // With no server there are no ad settings, the can-show check answers false, no reward
            // request is sent, and the splash-over callback runs only after 2.2 s.
            Assert.Equal(0, Logged("广告信息"));
            Assert.Null(scene.ads.csj_appid);
            Assert.False(canShow);
            Assert.Equal(0, Logged("pttype=穿山甲&ggtype=激励"));
            Assert.Equal(0, over);
            Do("wait 0.1");
            Assert.Equal(1, over);
            Assert.False(scene.ads.AwakeLogo.activeSelf);
        }
        finally
        {
            HttpClient.DefaultProxy = served;
        }
    }
}
