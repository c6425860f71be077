/*
 * Implements ILTGameService with Google Play Games. The constructor activates the Play Games
 * platform, which makes it the Social implementation used by login and score reports. Login first
 * checks, through GameServiceHelper's platform helper, that Google services exist on the device.
 * It then authenticates and records the result in _isLogin, which posting scores and showing the
 * leaderboard require. Score values are tenths of the game score, so loaded values are divided by
 * 10.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using AlnoLor;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GoogleServiceHelper : ILTGameService
{
    string leaderBoardID = "YOUR_LEADERBOARD_ID";
    bool _isLogin = false;

    public GoogleServiceHelper()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = false;
        PlayGamesPlatform.Activate();

    }

    public void Login(Action onSuccess, Action onFailed)
    {
        _CheckLogin(onSuccess, onFailed);

    }

    void _CheckLogin(Action onSuccess, Action onFailed)
    {
        // Needs GameServiceHelper.instance to be set. When Google services are missing, the method
        // returns without calling onSuccess or onFailed. For other platform helpers the check is
        // skipped.
        LTAndroidPlatform ltplatform = GameServiceHelper.instance.platformUtils as LTAndroidPlatform;
        if(ltplatform != null)
        {
            if (!ltplatform.IsGoogleServiceAvailable())
            {
                Debug.LogError("无Google框架,取消初始化");
                return;
            }
        }

        Social.localUser.Authenticate(success =>
        {
            _isLogin = success;
            if (success)
            {
                // The cast below relies on the constructor's Activate call having made Play Games
                // the active Social platform.
                Debug.Log("登录google service成功");
                ((PlayGamesPlatform)Social.Active).SetGravityForPopups(Gravity.TOP);
                if (onSuccess != null)
                {
                    onSuccess();
                }
            }
            else
            {
                Debug.LogError("登录google service失败");
                if (onFailed != null)
                {
                    onFailed();
                }
            }
        });
    }

    public void LoadSelfHighScore(Action<float, float> onLoadHighScore)
    {
        ILeaderboard lb = PlayGamesPlatform.Instance.CreateLeaderboard();

        lb.id = leaderBoardID;

        lb.LoadScores((ok) => {
            if (ok)
            {
                // topScore starts as the player's own score, and myRank as the player's rank,
                // which is 0 when the player has no score.
                float topScore = lb.localUserScore == null ? 0 : lb.localUserScore.value/10f;
                int myRank = lb.localUserScore == null ? 0 : lb.localUserScore.rank;

                var scores = lb.scores;

                if(scores.Length>0)
                {
                    // The first entry then replaces topScore, and the loop moves it to any entry
                    // ranked better than myRank. Example: own rank 5 and entries ranked 1 and 2
                    // with values 5000 and 4000 give myRank 1 and topScore 500. With myRank 0 no
                    // entry qualifies, so the first entry stays.
                    topScore = scores[0].value/10f;
                }

                foreach (var score in scores)
                {
                    LTDebug.Log("rank:{0},score:{1}", score.rank, score.value);
                    if(score.rank < myRank)
                    {
                        myRank = score.rank;
                        topScore = score.value/10f;
                    }
                }

                // highScore is read again from localUserScore and does not depend on the loop.
                float highScore = lb.localUserScore == null ? 0 : lb.localUserScore.value / 10f;
                LTDebug.Log("读取到自己最高分为:" + highScore);
                if(onLoadHighScore!=null)
                {
                    onLoadHighScore(highScore, topScore);
                }
            }
            else
            {
                LTDebug.Log("自己没有保存分数");
            }
        });
    }

    public bool ShowLeaderBoard()
    {
        if (_isLogin)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderBoardID);
            return true;
        }
        else
        {
            LTDebug.Log("未登录不能显示排行榜");
            // Starts another login attempt without callbacks, so a later call can succeed.
            _CheckLogin(null, null);
            return false;
        }
    }

    public void PostScore(long score)
    {
        if (_isLogin)
        {
            // Reported through Social, which Activate routed to Play Games.
            Social.ReportScore(score, leaderBoardID, (success) => {
                LTDebug.Log("提交分数" + (success ? "成功" : "失败"));
            });

        }
        else
        {
            LTDebug.Log("未登录不能提交分数");
        }
    }
}
