/*
 * Starts a launch-report SDK and forwards named events to Umeng analytics.
 */
using UnityEngine;

namespace AlnoLor
{
    /// <summary>
    /// 统计: 启动上报和友盟事件
    /// </summary>
    public class LTAnalytics
    {
        private const int GAME_ID = 1;
        private const string CHANNEL_ID = "android";

        private RGSDK _rgsdk;

        public void Init()
        {
            // Passes the app's bundle identifier along with the fixed game id and channel.
            _rgsdk = new RGSDK(Application.identifier, GAME_ID, CHANNEL_ID);
            _rgsdk.Init();
        }

        public void LogEvent(string name)
        {
            Umeng.Analytics.Event(name);
        }

        public void LogEvent(string name, float value)
        {
            // Invariant culture keeps "." as the decimal point, so 2.5 is sent as "2.5".
            Umeng.Analytics.Event(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void LogEvent(string name, string label)
        {
            Umeng.Analytics.Event(name, label);
        }
    }
}
