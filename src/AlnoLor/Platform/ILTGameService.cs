/*
 * Contract for a game service that signs in, reads the player's high score, shows a leaderboard
 * and posts scores.
 */
using System;

/// <summary>
/// 游戏服务(登录, 排行榜)
/// </summary>
public interface ILTGameService
{
    void Login(Action onSuccess, Action onFailed);
    void LoadSelfHighScore(Action<float, float> onLoadHighScore);
    bool ShowLeaderBoard();
    void PostScore(long score);
}
