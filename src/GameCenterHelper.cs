/*
 * Implements ILTGameService on Unity's Social API: login, loading the player's best and the
 * board's top score, posting scores and showing the leaderboard UI. Scores are sent as longs equal
 * to ten times the game score, and loaded values are divided by 10. _isLogin is set only by the
 * authentication callback, and posting or showing the board is refused until it is true.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

class GameCenterHelper: ILTGameService
{
    bool _isLogin = false;
    const string LEADER_BOARD_ID = "selnera_gc_pulljump_01";

    public GameCenterHelper()
    {

    }

    public void LoadSelfHighScore(Action<float,float> onLoadHighScore)
    {
        ILeaderboard lb = Social.CreateLeaderboard();
        lb.id = LEADER_BOARD_ID;
        // onLoadHighScore runs only when loading succeeds; on failure the caller gets no callback.
        lb.LoadScores((ok) => {
            if(ok)
            {
                float topHighScore = 0;
                var scores = lb.scores;
                if (scores.Length > 0)
                {
                    // The first entry is taken as the board's top score; with no entries it stays
                    // 0.
                    topHighScore = scores[0].value / 10f;
                }

                float highScore = lb.localUserScore == null ? 0 : lb.localUserScore.value / 10f;
                Debug.Log("读取到自己最高分为:" + highScore);
                if(onLoadHighScore!=null)
                {
                    onLoadHighScore(highScore, topHighScore);
                }
            }
            else
            {
                Debug.Log("自己没有保存分数");
            }
        });
    }

    void _CheckLogin(Action onSuccess, Action onFailed)
    {
        Social.localUser.Authenticate(success =>
        {
            _isLogin = success;
            if (success)
            {
                Debug.Log("登录GameCenter成功");
                if (onSuccess != null)
                {
                    onSuccess();
                }
            }
            else
            {
                Debug.LogError("登录GameCenter失败");
                if (onFailed != null)
                {
                    onFailed();
                }
            }
        });
    }

    public void Login(Action onSuccess, Action onFailed)
    {
        _CheckLogin(onSuccess, onFailed);
    }

    public void PostScore(long score)
    {
        if (_isLogin)
        {
            Social.ReportScore(score, LEADER_BOARD_ID, (success) => {
                Debug.Log("提交分数" + (success ? "成功" : "失败"));
            });
            
        }
        else
        {
            Debug.Log("未登录不能提交分数");
        }
    }

    public bool ShowLeaderBoard()
    {
        if(_isLogin)
        {
            Social.ShowLeaderboardUI();
            return true;
        }
        else
        {
            Debug.Log("未登录不能显示排行榜");
            // After a refusal, a new authentication attempt starts with no callbacks, so a later
            // call may succeed.
            _CheckLogin(null, null);
            return false;
        }
    }
}
