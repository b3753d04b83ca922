using Tencent.GDT;
using UnityEngine;

namespace ELBERA.ADV.YouLiangHui
{
/// <summary>
/// Starts the YLH (优量汇) SDK with the app id from the ad server.
/// </summary>
public class UnionExample : MonoBehaviour
{
    public void InitSDK(string appId)
    {
        GdtSdk.Init(appId);
    }
}
}
