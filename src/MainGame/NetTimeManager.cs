/*
 * Estimates the current time from a server. A GET to the configured URL plus /time records the
 * response Date header in local time, and a stopwatch started at that moment adds the time elapsed
 * since. The constructor blocks on the first request. Until some request gets a Date, the
 * availability check starts a new attempt whenever more than five seconds have passed since the
 * last one began and none is running.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace MainGame
{
    /// <summary>
    /// 网络时间: the Date of the time server's answer (URL from the setting GAME_TIME_URL), moved on by
    /// the time passed since; unavailable until the server answers.
    /// </summary>
    class NetTimeManager
    {
        private const float RETRY_SECONDS = 5;
        private readonly string _url = Environment.GetEnvironmentVariable("GAME_TIME_URL");
        private readonly Stopwatch _sinceAnswer = new Stopwatch();
        private DateTime _answerTime;
        private Stopwatch _sinceTry;
        private bool _isTrying;

        public NetTimeManager()
        {
            _Request().Wait();
        }

        public bool isNetTimeAvailable
        {
            get
            {
                // Once an answer has been recorded, no further requests are made.
                if (!_sinceAnswer.IsRunning && !_isTrying && _sinceTry.Elapsed.TotalSeconds > RETRY_SECONDS)
                {
                    _Request();
                }
                return _sinceAnswer.IsRunning;
            }
        }

        public DateTime netTime
        {
            // Example: a header time T read 30 seconds ago gives T plus 30 seconds.
            get { return _answerTime + _sinceAnswer.Elapsed; }
        }

        private async Task _Request()
        {
            _isTrying = true;
            _sinceTry = Stopwatch.StartNew();
            try
            {
                using (var client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) })
                using (var response = await client.GetAsync(_url + "/time"))
                {
                    if (response.Headers.Date.HasValue)
                    {
                        _answerTime = response.Headers.Date.Value.LocalDateTime;
                        // Starting the stopwatch is what marks the time as available; a response
                        // without Date leaves it stopped.
                        _sinceAnswer.Restart();
                    }
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("[NetTime] unavailable: " + e.Message);
            }
            _isTrying = false;
        }
    }
}
