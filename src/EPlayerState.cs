/// <summary>
/// 玩家的状态
/// </summary>
public enum EPlayerState
{
    /// <summary>
    /// NONE is the enum's default value, 0.
    /// </summary>
    NONE,
    IDLE,
    LINK_PRE,
    FREE,
    LINK_ING,
    HIT,
    GUIDE_WAIT,
    REWARD_IDLE,
    REWARD_WAIT,
}
