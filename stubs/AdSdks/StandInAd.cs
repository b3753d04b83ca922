/*
 * Shared part of the ad SDK stand-ins (the ad networks are not there): an ad loads in the next
 * frame, then is ready; a shown ad runs shown, video complete and closed, in that order, or
 * shown and closed while UserSkips is set (the user closes it before its video completes). Each
 * step is logged.
 */
using System.Collections;
using UnityEngine;

namespace AdSdkStandIns
{
    public abstract class StandInAd
    {
        private static Loader loader;
        public static bool UserSkips;
        private readonly string kind;
        private readonly string id;

        protected bool loaded;

        protected StandInAd(string kind, string id)
        {
            this.kind = kind;
            this.id = id;
        }

        protected abstract void OnLoaded();
        protected abstract void OnShown();
        protected abstract void OnVideoComplete();
        protected abstract void OnClosed();

        protected void Log(string step) { Debug.Log("[" + kind + " stand-in] " + id + " " + step); }

        protected void Load()
        {
            Log("loading");
            if (loader == null) { loader = new GameObject("AdSdkStandIn").AddComponent<Loader>(); }
            loader.StartCoroutine(Loading());
        }

        private IEnumerator Loading()
        {
            yield return null;
            loaded = true;
            Log("loaded");
            OnLoaded();
        }

        protected virtual void Show()
        {
            Log("shown");
            OnShown();
            if (!UserSkips)
            {
                Log("video complete");
                OnVideoComplete();
            }
            Close();
        }

        protected void Close()
        {
            Log("closed");
            OnClosed();
        }

        private class Loader : MonoBehaviour
        {
        }
    }
}
