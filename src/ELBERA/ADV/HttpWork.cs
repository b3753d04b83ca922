/*
 * Each request is a GET on theURL plus a path, with the package name and arguments in the query.
 * It runs as a coroutine on this singleton and turns the JSON answer into a success flag for the
 * callback. AddAdvertToServer stores the answer's uuid on YFAdvMgr.Instance.RewardUUID, and
 * CloseAdvertToServer sends that uuid back. A close therefore refers to the latest show the server
 * accepted.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace ELBERA.ADV
{
/// <summary>
/// Asks the ad server whether an ad may show, and reports each show and its close.
/// </summary>
public class HttpWork : UnitySingleton<HttpWork>
{
    private string theURL = "http://ads.example";
    private string packagename = "com.example.blockhop";

    public void GetCanShowAd(string pttype, string ggtype, Action<bool> callback)
    {
        StartCoroutine(Send("/rladvert/getcanshowad?packagename=" + packagename + "&pttype=" + pttype + "&ggtype=" + ggtype, (success, data) =>
        {
            // This is false when the request failed or the code was not 200. Otherwise it is the
            // data's isshow, parsed without regard to case, so "True" and "false" both work.
            callback(success && bool.Parse(data["isshow"].ToString()));
        }));
    }

    public void AddAdvertToServer(string adverid, string pttype, string ggtype, Action<bool> callback = null)
    {
        StartCoroutine(Send("/rladvert/addadvert?packagename=" + packagename + "&adverid=" + adverid + "&pttype=" + pttype + "&ggtype=" + ggtype, (success, data) =>
        {
            if (success)
            {
                // RewardUUID is only overwritten on success, so a failed show leaves the previous
                // uuid in place.
                YFAdvMgr.Instance.RewardUUID = data["uuid"].ToString();
            }
            callback?.Invoke(success);
        }));
    }

    public void CloseAdvertToServer(Action<bool> callback)
    {
        StartCoroutine(Send("/rladvert/closeadvert?packagename=" + packagename + "&uuid=" + YFAdvMgr.Instance.RewardUUID, (success, data) =>
        {
            callback?.Invoke(success);
        }));
    }

    // Calls back whether the answer's code is 200, with its data; a failed request is logged.
    IEnumerator Send(string url, Action<bool, JToken> callback)
    {
        url = theURL + url;
        Debug.Log(url);
        using UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
            callback(false, null);
        }
        else
        {
            Debug.Log(request.downloadHandler.text);
            JObject ob = JObject.Parse(request.downloadHandler.text);
            // An answer of {"code":200,...} gives true with its data field. Any other code, such
            // as 500, gives false.
            callback(int.Parse(ob["code"].ToString()) == 200, ob["data"]);
        }
    }
}
}
