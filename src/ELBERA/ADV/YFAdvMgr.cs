/*
 * Coordinates several ad networks for the game. On startup it caches the network wrapper
 * components from the same GameObject and fetches the enabled-ad config from a server. Once the
 * config arrives, it fills app and slot ids and initializes two networks. It shows a startup logo
 * and, on separate timers, requests a splash ad that alternates between two networks through a
 * persisted PlayerPrefs flag. Rewarded, interstitial, banner and feed requests are routed by
 * AdvManufacturer to a wrapper component or to a Java bridge object. Splash-end and reward events
 * reach callers through multicast Action delegates they add and remove.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using ELBERA.ADV.ChangShangJia;
using ELBERA.ADV.Sigmob;
using ELBERA.ADV.YouLiangHui;

namespace ELBERA.ADV
{

public class YFAdvMgr : UnitySingleton<YFAdvMgr>
{
    /// <summary>
    /// The attribute sits on isad, the gate for RewardAD: it stays false until GetADInfo gets code
    /// 200 with data.isload true, and while false RewardAD does nothing.
    /// </summary>
    [Header("广告商id")]

    private bool isad = false;
    /// <summary>
    /// Network that Splash asks for next: 0 picks ChangShangJia, any other value picks YouLiangHui.
    /// It is persisted under "splashtype", and GetInt returns 0 for a missing key, so a first run
    /// starts with ChangShangJia.
    /// </summary>
    private int splashtype;
    /// <summary>
    /// Same alternation for RewardAD, persisted under "rewardtype"; only 0 and 1 are handled, so
    /// any other stored value makes RewardAD do nothing.
    /// </summary>
    private int rewardtype;
    private string theURL = "http://ads.example";
    /// <summary>
    /// Joined in GetADInfo as theURL + this path + "?packagename=" + packagename.
    /// </summary>
    private string getadinfourl = "/rladvert/getenableadvert";
    private string packagename = "com.example.blockhop";

    /// <summary>
    /// Overwritten by GetADInfo only when the response has a 穿山甲 entry; the app id is also copied
    /// into YFAdvID.csj_appid.
    /// </summary>
    public string csj_appid;
    public string csj_splashid;
    public string csj_rewardid;

    /// <summary>
    /// Overwritten by GetADInfo only when the response has a 优量汇 entry; the app id is what
    /// unionExample.InitSDK receives.
    /// </summary>
    public string ylh_appid;
    public string ylh_splashid;
    public string ylh_rewardid;

    /// <summary>
    /// Turned on by CloseAwakeLogo and turned off by LoadSplash five seconds after Start, or
    /// earlier by SplashAdOver.
    /// </summary>
    public GameObject AwakeLogo;
    /// <summary>
    /// Read by CloseAwakeLogo at 4.5 s; while it is false, that timer ends the splash phase itself.
    /// </summary>
    public bool isSplashAdShow = false; //闪屏广告是否在显示了
    /// <summary>
    /// One entry per AdvType, each listing manufacturer items; the Load* methods find the entry by
    /// type and load every item whose playCount is above zero.
    /// </summary>
    public List<AdvRate> advRates = new List<AdvRate>();
    /// <summary>
    /// Kept so that SplashAdOver can cancel the logo timer and keep it from ending the splash phase
    /// a second time.
    /// </summary>
    private Coroutine awakeCor;
    /// <summary>
    /// Sized once in Awake to advRates.Count, so entries added to advRates later have no slot here.
    /// </summary>
    private int[] playCount;
    private Action rewardCallBack;
    public string RewardUUID = "";
    private Action splashCallBack;

    #region 穿山甲闪屏组件
    /// <summary>
    /// This and the fields below are filled by InitSDK through GetComponent, so each wrapper must
    /// sit on this GameObject; a missing one stays null and its calls throw NullReferenceException.
    /// </summary>
    private Example csjExample;
    #endregion

    #region 优量汇闪屏组件
    private UnionExample unionExample;
    private SplashExample ylh_SplashAd;
    private RewardVideo ylh_RewardAd;
    private BannerExample ylh_BannerAd;
    private Intersititial ylh_IntersititialAd;
    #endregion


    #region sigmob
    private SigmobAdMgr sigmob;
    #endregion

    #region Android的组件

    /// <summary>
    /// Java bridge created in Awake; BaiDu and KuaiShou ads are driven by calling its methods by
    /// name.
    /// </summary>
    AndroidJavaObject _ajc;
#endregion

    /// <summary>
    /// Linear scan that returns the first entry whose advType matches, or -1. Callers index
    /// advRates with the result directly, so every AdvType they ask for must be present.
    /// </summary>
    int GetAdvRateListIndex(AdvType type)
    {
        for (int i = 0; i < advRates.Count; i++)
        {
            if (advRates[i].advType == type)
            {
                return i;
            }
        }
        return -1;
    }

    void Awake()
    {
        // Base Awake runs before this component's own setup.
        base.Awake();

        _ajc = new AndroidJavaObject("com.yfyx.adunitylib.Unity2AndroidAD");

        // Only caches components; the network SDKs are initialized later in GetADInfo, once ids
        // are known.
        InitSDK();

        playCount = new int[advRates.Count];
        for (int i = 0; i < advRates.Count; i++)
        {
            playCount[i] = 0;
        }
    }

    private void InitSDK()
    {
        csjExample = GetComponent<Example>();
        unionExample = GetComponent<UnionExample>();
        ylh_SplashAd =GetComponent<SplashExample>();
        ylh_RewardAd = GetComponent<RewardVideo>();
        ylh_BannerAd = GetComponent<BannerExample>();
        ylh_IntersititialAd = GetComponent<Intersititial>();
        sigmob = GetComponent<SigmobAdMgr>();
    }
    // Start is called before the first frame update
    void Start()
    {
        // Alternation state is read here, before LoadSplash calls Splash three seconds later.
        splashtype = PlayerPrefs.GetInt("splashtype");
        rewardtype = PlayerPrefs.GetInt("rewardtype");
        // The three coroutines run side by side; Splash fires on its own timer and does not wait
        // for the config request to finish.
        StartCoroutine(GetADInfo(getadinfourl));
        StartCoroutine(LoadSplash());
        awakeCor = StartCoroutine(CloseAwakeLogo());
    }

    /// <summary>
    /// Timeline from Start: Splash at 3 s and the logo hidden at 5 s, while CloseAwakeLogo checks
    /// the splash state at 4.5 s.
    /// </summary>
    IEnumerator LoadSplash()
    {

        yield return new WaitForSeconds(3);
        Splash();
        yield return new WaitForSeconds(2);
        AwakeLogo.SetActive(false);
    }

    /// <summary>
    /// Shows the logo, waits 4.5 s, then ends the splash phase unless a splash ad has been reported
    /// as showing.
    /// </summary>
    private IEnumerator CloseAwakeLogo()
    {
        if (AwakeLogo != null)
            AwakeLogo.SetActive(true);
        yield return new WaitForSeconds(4.5f);
        if (!isSplashAdShow)
        {
            SplashAdOver();
        }
    }

    public void LoadSplashAd(AdvManufacturer adv)
    {
        switch (adv)
        {
            case AdvManufacturer.ChangShangJia:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Can be reached from the timer or from outside. It stops the timer, hides the logo and
    /// invokes every splash callback; there is no guard, so a repeated call invokes the callbacks
    /// again.
    /// </summary>
    public void SplashAdOver()
    {
        if (awakeCor != null)
            StopCoroutine(awakeCor);
        if (AwakeLogo != null)
            AwakeLogo.SetActive(false);
        if (splashCallBack != null)
        {
            splashCallBack();
        }
    }

    /// <summary>
    /// Delegate combination: adding the same action twice makes it run twice, and each remove takes
    /// away one occurrence.
    /// </summary>
    public void AddSplashOverCallBack(Action action)
    {
        splashCallBack += action;
    }

    public void RemoveSplashOverCallBack(Action action)
    {
        splashCallBack -= action;
    }

    private static void callbackmethod(bool success, string message)
    {
        Debug.Log("`````````````````初始化``````" + success + "-----" + message);
    }

    /// <summary>
    /// Preloads rewarded ads for every RewardVideo item with playCount above zero. In this switch,
    /// only Sigmob, BaiDu and KuaiShou issue a load; BaiDu and KuaiShou go through the Java bridge
    /// with slot ids from YFAdvID.
    /// </summary>
    public void LoadExpressRewardAd()
    {
        int advRateListIndex = GetAdvRateListIndex(AdvType.RewardVideo);

        for (int i = 0; i < advRates[advRateListIndex].advItems.Length; i++)
        {
            if (advRates[advRateListIndex].advItems[i].playCount > 0)
            {
                switch (advRates[advRateListIndex].advItems[i].advManufacturer)
                {
                    case AdvManufacturer.ChangShangJia:
                        break;
                    case AdvManufacturer.YouLiangHui:
                        break;
                    case AdvManufacturer.Sigmob:
                        sigmob.LoadRewardVeido();
                        break;
                    case AdvManufacturer.BaiDu:
                        _ajc.Call("LoadBaiDuReward", YFAdvID.baidu_rewardVideoPosId);
                        break;
                    case AdvManufacturer.KuaiShou:
                        _ajc.Call("LoadKsRewardAd", YFAdvID.kuaishou_rewardVideoPosId);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Runs only after the server enables ads. It asks HttpWork whether the chosen network may
    /// show; on success it flips rewardtype, saves it and shows. Example: rewardtype 0 asks for
    /// 穿山甲; on success it stores 1 and shows ChangShangJia, so the next call asks for 优量汇. A
    /// refusal leaves rewardtype unchanged, so the same network is asked again next time.
    /// </summary>
    public void RewardAD()
    {
        if (isad)
        {
            if (rewardtype == 0)
            {
                UnitySingleton<HttpWork>.Instance.GetCanShowAd("穿山甲", "激励", (isSuccess) =>
                {
                    if (isSuccess)
                    {
                        rewardtype = 1;
                        PlayerPrefs.SetInt("rewardtype", rewardtype);
                        ShowExpressRewardAd(AdvManufacturer.ChangShangJia);
                    }
                });
            }
            else if (rewardtype == 1)
            {
                UnitySingleton<HttpWork>.Instance.GetCanShowAd("优量汇", "激励", (isSuccess) =>
                {
                    if (isSuccess)
                    {
                        rewardtype = 0;
                        PlayerPrefs.SetInt("rewardtype", rewardtype);
                        ShowExpressRewardAd(AdvManufacturer.YouLiangHui);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Each case first reports the ad to the server, and the network call runs inside the report's
    /// callback. The callback does not read isSuccess, so the ad call follows whatever the report's
    /// outcome.
    /// </summary>
    public void ShowExpressRewardAd(AdvManufacturer adv)
    {
        switch (adv)
        {
            case AdvManufacturer.ChangShangJia:
                UnitySingleton<HttpWork>.Instance.AddAdvertToServer(csj_rewardid, "穿山甲", "激励", (isSuccess) =>
                {
                    csjExample.LoadExpressRewardAd();
                });
                break;
            case AdvManufacturer.YouLiangHui:
                UnitySingleton<HttpWork>.Instance.AddAdvertToServer(ylh_rewardid, "优量汇", "激励", (isSuccess) =>
                {
                    ylh_RewardAd.LoadRewardVideoAd();
                });
                break;
            case AdvManufacturer.Sigmob:
                UnitySingleton<HttpWork>.Instance.AddAdvertToServer(YFAdvID.sigmob_rewardVideoPosId, "sigmob", "激励", (isSuccess) =>
                {
                    sigmob.ShowRewardAd();
                });
                break;
            case AdvManufacturer.BaiDu:
                UnitySingleton<HttpWork>.Instance.AddAdvertToServer(YFAdvID.baidu_rewardVideoPosId, "百度", "激励", (isSuccess) =>
                {
                    _ajc.Call("ShowBaiDuReward", YFAdvID.baidu_rewardVideoPosId);
                });
                break;
            case AdvManufacturer.KuaiShou:
                // The interpolation turns the KuaiShou slot id into a string for the report, while
                // the Java call below receives the value itself.
                UnitySingleton<HttpWork>.Instance.AddAdvertToServer($"{YFAdvID.kuaishou_rewardVideoPosId}", "快手", "激励", (isSuccess) =>
                {
                    _ajc.Call("ShowKuaiShouRewardAdv", YFAdvID.kuaishou_rewardVideoPosId);
                });
                break;
            default:
                break;
        }
    }

    public void AddRewardCloseCallBack(Action action)
    {
        rewardCallBack += action;
    }

    public void RemoveRewardCloseCallBack(Action action)
    {
        rewardCallBack -= action;
    }

    /// <summary>
    /// Invokes every registered reward callback, if there are any.
    /// </summary>
    public void CallReward()
    {
        if (rewardCallBack != null)
        {
            rewardCallBack();
        }
    }

    /// <summary>
    /// Behaves exactly like CallReward(); code is not read.
    /// </summary>
    public void CallReward(string code)
    {
        if (rewardCallBack != null)
        {
            rewardCallBack();
        }
    }

    /// <summary>
    /// content is not read; CloseAdvertToServer always receives null.
    /// </summary>
    public void CloseAdToServer(string content = "")
    {
        UnitySingleton<HttpWork>.Instance.CloseAdvertToServer(null);
    }

    /// <summary>
    /// content is comma-separated, and its second field is an integer network code. Example: "x,5"
    /// reports the KuaiShou interstitial id under 快手, and code 3 reports the BaiDu id under 百度. Any
    /// other code reports empty id and name. Fewer than two fields throws IndexOutOfRangeException,
    /// and a non-integer field throws FormatException.
    /// </summary>
    public void AddFullAdToServer(string content)
    {
        string[] sArray = content.Split(new char[1] { ',' });
        string id = "";
        string nm = "";
        switch (int.Parse(sArray[1]))
        {
            case 3:
                id = YFAdvID.baidu_intersititialVideoPosId;
                nm = "百度";
                break;
            case 5:
                id = YFAdvID.kuaishou_intersititialVideoPosId.ToString();
                nm = "快手";
                break;
        }
        UnitySingleton<HttpWork>.Instance.AddAdvertToServer(id, nm, "插屏");
    }

    /// <summary>
    /// Same pattern as LoadExpressRewardAd, but for the Intersititial entry; here KuaiShou issues
    /// no load.
    /// </summary>
    public void LoadExpressFullScreenVideoAd()
    {
        int advRateListIndex = GetAdvRateListIndex(AdvType.Intersititial);


        for (int i = 0; i < advRates[advRateListIndex].advItems.Length; i++)
        {
            if (advRates[advRateListIndex].advItems[i].playCount > 0)
            {
                switch (advRates[advRateListIndex].advItems[i].advManufacturer)
                {
                    case AdvManufacturer.KuaiShou:
                        break;
                    case AdvManufacturer.ChangShangJia:
                        csjExample.LoadExpressFullScreenVideoAd();
                        break;
                    case AdvManufacturer.YouLiangHui:
                        ylh_IntersititialAd.LoadFullScreenVideoAd();
                        break;
                    case AdvManufacturer.Sigmob:
                        sigmob.LoadIntersititialAd();
                        break;
                    case AdvManufacturer.BaiDu:
                        _ajc.Call("LoadBaiDuIntersititialAd", YFAdvID.baidu_intersititialVideoPosId);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The ChangShangJia case calls its load method rather than a show method.
    /// </summary>
    public void ShowExpressFullScreenVideoAd(AdvManufacturer adv)
    {
        switch (adv)
        {
            case AdvManufacturer.ChangShangJia:
                csjExample.LoadExpressFullScreenVideoAd();
                break;
            case AdvManufacturer.YouLiangHui:
                ylh_IntersititialAd.ShowFullScreenVideoAd();
                // The YouLiangHui wrapper's full-screen load installs a listener that shows the ad
                // as soon as it loads, so this call also queues the next display.
                ylh_IntersititialAd.LoadFullScreenVideoAd();
                break;
            case AdvManufacturer.Sigmob:
                sigmob.ShowIntersititialAd();
                break;
            case AdvManufacturer.BaiDu:
                _ajc.Call("ShowBaiDuIntersititialAd");
                break;
            case AdvManufacturer.KuaiShou:
                _ajc.Call("ShowKuaiShouInterstitialAd", YFAdvID.kuaishou_intersititialVideoPosId);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only ChangShangJia items issue a banner load in this switch.
    /// </summary>
    public void LoadExpressBannerAd()
    {
        int advRateListIndex = GetAdvRateListIndex(AdvType.Banner);
        for (int i = 0; i < advRates[advRateListIndex].advItems.Length; i++)
        {
            if (advRates[advRateListIndex].advItems[i].playCount > 0)
            {
                switch (advRates[advRateListIndex].advItems[i].advManufacturer)
                {
                    case AdvManufacturer.ChangShangJia:
                        csjExample.LoadExpressBannerAd();
                        break;
                    case AdvManufacturer.YouLiangHui:
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Manufacturers other than the two listed are ignored.
    /// </summary>
    public void ShowExpressBannerAd(AdvManufacturer adv)
    {

        switch (adv)
        {
            case AdvManufacturer.ChangShangJia:
                csjExample.LoadExpressBannerAd();
                break;
            case AdvManufacturer.YouLiangHui:
                ylh_BannerAd.LoadAndShowBanner();
                break;
        }
    }

    /// <summary>
    /// Also reached from the YouLiangHui banner listener when the server refuses further banner
    /// display.
    /// </summary>
    public void CloseBannerAd(AdvManufacturer adv)
    {

        switch (adv)
        {
            case AdvManufacturer.ChangShangJia:
                csjExample.CloseBanner();
                break;
            case AdvManufacturer.YouLiangHui:
                ylh_BannerAd.CloseBannerAdView();
                break;
        }
    }

    public void LoadExpressFeedAd()
    {
        csjExample.LoadExpressFeedAd();
    }

    /// <summary>
    /// Calls the same load method as LoadExpressFeedAd.
    /// </summary>
    public void ShowExpressFeedAd()
    {
        csjExample.LoadExpressFeedAd();
    }

    /// <summary>
    /// Disposes only the ChangShangJia ads.
    /// </summary>
    public void ClearAd()
    {
        csjExample.DisposeAds();
    }

    /// <summary>
    /// Fetches the ad config. A connection or protocol error is only logged, which leaves isad
    /// false and the inspector ids in place. A successful response is expected as {code, message,
    /// data:{isload, mlist:[{pttype, appid, list:[{ggtype, adverid}]}]}}; a missing key makes
    /// ToString throw on null and ends the coroutine.
    /// </summary>
    IEnumerator GetADInfo(string url)
    {
        url = theURL + url + "?packagename=" + packagename;
        Debug.Log(url);
        using UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
            Debug.Log(request.error);
        else
        {
            string serverJson = request.downloadHandler.text;
            Debug.Log("广告信息" + serverJson);

            JObject ob = (JObject)JsonConvert.DeserializeObject(serverJson);
            int code = int.Parse(ob["code"].ToString());
            string msg = ob["message"].ToString();
            if (code == 200)
            {
                // bool.Parse accepts the "True"/"False" text that a JSON boolean token gives from
                // ToString.
                isad = bool.Parse(ob["data"]["isload"].ToString());
                if (isad == true)
                {
                    // Each mlist item is matched by pttype; a later item with the same pttype
                    // overwrites earlier ids, and unknown pttypes are skipped.
                    JArray arr = JArray.Parse(ob["data"]["mlist"].ToString());

                    for (int i = 0; i < arr.Count; i++)
                    {
                        JObject o = JObject.Parse(arr[i].ToString());

                        if (o["pttype"].ToString() == "穿山甲")
                        {
                            csj_appid = o["appid"].ToString();
                            YFAdvID.csj_appid = csj_appid;
                            JArray arr1 = JArray.Parse(o["list"].ToString());

                            for (int j = 0; j < arr1.Count; j++)
                            {
                                JObject o1 = JObject.Parse(arr1[j].ToString());
                                // Only the 激励 (reward) and 开屏 (splash) ggtypes are kept; other
                                // types are ignored.
                                if (o1["ggtype"].ToString() == "激励")
                                {
                                    csj_rewardid = o1["adverid"].ToString();
                                }
                                else if (o1["ggtype"].ToString() == "开屏")
                                {
                                    csj_splashid = o1["adverid"].ToString();
                                }
                            }
                        }
                        else if (o["pttype"].ToString() == "优量汇")
                        {
                            ylh_appid = o["appid"].ToString();
                            JArray arr1 = JArray.Parse(o["list"].ToString());

                            for (int j = 0; j < arr1.Count; j++)
                            {
                                JObject o1 = JObject.Parse(arr1[j].ToString());
                                if (o1["ggtype"].ToString() == "激励")
                                {
                                    ylh_rewardid = o1["adverid"].ToString();
                                }
                                else if (o1["ggtype"].ToString() == "开屏")
                                {
                                    ylh_splashid = o1["adverid"].ToString();
                                }
                            }
                        }
                    }
                    // Both SDK inits run only when isload is true and after every id is parsed.
                    // csjExample.Init takes no argument, and YFAdvID.csj_appid is assigned above
                    // it.
                    unionExample.InitSDK(ylh_appid);
                    csjExample.Init();
                }
                Debug.Log("csjappid:::" + csj_appid + "csjrewardid:::" + csj_rewardid + "csjsplash:::" + csj_splashid + "ylhappid:::" + ylh_appid + "ylhreward:::" + ylh_rewardid + "ylhsplash::" + ylh_splashid);
            }
        }
    }

    /// <summary>
    /// Like RewardAD but without the isad gate, and the ad load is called before the state flips.
    /// Example: a stored 0 asks for 穿山甲; on success it loads the splash and stores 1. Any nonzero
    /// value takes the 优量汇 branch and stores 0.
    /// </summary>
    public void Splash()
    {
        if (splashtype == 0)
        {
            UnitySingleton<HttpWork>.Instance.GetCanShowAd("穿山甲", "开屏", (isSuccess) =>
            {
                if (isSuccess)
                {
                    csjExample.LoadSplashAd();
                    splashtype = 1;
                    PlayerPrefs.SetInt("splashtype", splashtype);
                }
            });
        }
        else
        {
            UnitySingleton<HttpWork>.Instance.GetCanShowAd("优量汇", "开屏", (isSuccess) =>
            {
                if (isSuccess)
                {
                    ylh_SplashAd.LoadSplash();
                    splashtype = 0;
                    PlayerPrefs.SetInt("splashtype", splashtype);
                }
            });
        }
    }
}
}
