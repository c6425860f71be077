// Stands in for Google Play Games' PlayGamesPlatform: sign-in succeeds after 1 s, leaderboard scores are kept in a file of the data folder.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum Gravity { TOP }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            /// <summary>
            /// Sign-in never fails in this stub: it always reports true after one second of game
            /// time.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                Later.Run(1f, () =>
                {
                    authenticated = true;
                    Debug.Log("[GameService] signed in");
                    callback?.Invoke(true);
                });
            }
        }

        class Score : IScore
        {
            public long value { get; set; }
            public int rank { get; set; }
        }

        class Leaderboard : ILeaderboard
        {
            readonly PlayGamesPlatform _platform;
            public Leaderboard(PlayGamesPlatform platform) { _platform = platform; }
            public string id { get; set; }
            public IScore localUserScore { get; private set; }
            public IScore[] scores { get; private set; } = new IScore[0];

            /// <summary>
            /// Only the local best is known here, so a board with a saved score gets it back as the
            /// single score at rank 1, and any other board reports false.
            /// </summary>
            public void LoadScores(Action<bool> callback)
            {
                long best;
                bool ok = _platform._best.TryGetValue(id ?? "", out best);
                localUserScore = new Score { value = ok ? best : 0, rank = ok ? 1 : 0 };
                scores = ok ? new IScore[] { localUserScore } : new IScore[0];
                callback?.Invoke(ok);
            }
        }

        static PlayGamesPlatform _instance;
        static string _SavePath { get { return System.IO.Path.Combine(Application.persistentDataPath, "leaderboards.json"); } }
        readonly Dictionary<string, long> _best = System.IO.File.Exists(_SavePath)
            ? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, long>>(System.IO.File.ReadAllText(_SavePath))
            : new Dictionary<string, long>();
        readonly LocalUser _localUser = new LocalUser();

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get { return _instance ?? (_instance = new PlayGamesPlatform()); } }
        public ILocalUser localUser { get { return _localUser; } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { _instance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void SetGravityForPopups(Gravity gravity) { }

        /// <summary>
        /// Scores never leave the device: the best per board is kept, replaced only by a higher
        /// one, in leaderboards.json under the persistent data folder.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_localUser.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            long best;
            if (!_best.TryGetValue(board, out best) || score > best)
            {
                _best[board] = score;
                System.IO.File.WriteAllText(_SavePath, Newtonsoft.Json.JsonConvert.SerializeObject(_best));
            }
            Debug.Log("[GameService] score " + score + " reported to " + board);
            callback?.Invoke(true);
        }

        public ILeaderboard CreateLeaderboard() { return new Leaderboard(this); }

        /// <summary>
        /// Both overloads only log the saved best scores instead of opening Google Play's
        /// leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            foreach (var board in _best.Keys)
                ShowLeaderboardUI(board);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            long best;
            Debug.Log("[GameService] leaderboard " + leaderboardId + (_best.TryGetValue(leaderboardId, out best) ? " best " + best : " empty"));
        }
    }
}
