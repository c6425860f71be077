/*
 * Android platform support: caches the package name, starts the Facebook SDK and opens this app's
 * store page.
 */
using UnityEngine;

namespace AlnoLor
{
    public class LTAndroidPlatform : ILTPlatform
    {
        private string _packageName;

        public void Init()
        {
            _packageName = Application.identifier;
            Facebook.Unity.FB.Init();
        }

        /// <summary>
        /// 友盟的AppKey和渠道, 统计由Umeng.Analytics.Start开始
        /// </summary>
        public void InitUM(string appKey, string channelId)
        {
            // Only logs the key and channel; nothing is set up here.
            LTDebug.Log("[Umeng] appkey:{0} channel:{1}", appKey, channelId);
        }

        public void GoToMarket()
        {
            // Falls back to the current identifier when Init has not run.
            Application.OpenURL("market://details?id=" + (_packageName ?? Application.identifier));
        }

        public bool IsGoogleServiceAvailable()
        {
            // Checks only the running platform, not Google services themselves.
            return Application.platform == RuntimePlatform.Android;
        }
    }
}
