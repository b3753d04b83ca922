using Tencent.GDT;
using UnityEngine;

namespace ELBERA.ADV.YouLiangHui
{
/// <summary>
/// The YLH reward video ad: shows once loaded; on close it reports the close and, when the video
/// was watched to the end, gives the reward.
/// </summary>
public class RewardVideo : MonoBehaviour, IAdListener
{
    private RewardVideoAd rewardVideoAd;
    private bool videoCompleted;

    public void LoadRewardVideoAd()
    {
        videoCompleted = false;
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
        videoCompleted = true;
    }

    public void OnAdClosed()
    {
        YFAdvMgr.Instance.CloseAdToServer();
        if (videoCompleted)
        {
            YFAdvMgr.Instance.CallReward();
        }
    }
}
}
