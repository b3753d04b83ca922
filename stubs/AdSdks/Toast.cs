/*
 * Stand-in for the Android toast plugin (ToastPlugin), not the plugin: the toast is logged.
 */
using UnityEngine;

namespace ToastPlugin
{
    public static class ToastHelper
    {
        public static void ShowToast(string text) { Debug.Log("[Toast] " + text); }
    }
}
