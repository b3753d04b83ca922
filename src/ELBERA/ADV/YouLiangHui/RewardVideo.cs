using Tencent.GDT;
using UnityEngine;

namespace ELBERA.ADV.YouLiangHui
{
/// <summary>
/// The YLH reward video ad: shows once loaded; on close it reports the close and gives the reward.
/// </summary>
public class RewardVideo : MonoBehaviour, IAdListener
{
    private RewardVideoAd rewardVideoAd;

    public void LoadRewardVideoAd()
    {
        rewardVideoAd = new RewardVideoAd(YFAdvMgr.Instance.ylh_rewardid);
        rewardVideoAd.SetListener(this);
        rewardVideoAd.LoadAd();
    }

    public void OnAdLoaded()
    {
        rewardVideoAd.Show();
    }

    public void OnAdShown()
    {
    }

    public void OnVideoCompleted()
    {
    }

    public void OnAdClosed()
    {
        YFAdvMgr.Instance.CloseAdToServer();
        YFAdvMgr.Instance.CallReward();
    }
}
}
