/*
 * Integer codes for the ways a shop item can be unlocked; the values run consecutively from 1002
 * to 1013, so each code is distinct.
 */
namespace MainGame
{
    /// <summary>
    /// 商品的解锁方式, the values of PlayerStencil.unlock_type
    /// </summary>
    static class EShopItemUnlockType
    {
        public const int SCORE = 1002;
        public const int HIDE = 1003;
        public const int HIDE_COUNT = 1004;
        public const int TIMES = 1005;
        public const int HIDE_TIME = 1006;
        public const int SCORE_CONTINUE = 1007;
        public const int LOOKING = 1008;
        public const int EEVALUTION = 1009;
        public const int EEVALUTION_SCORE = 1010;
        public const int COLLECTION = 1011;
        public const int SIGN = 1012;
        public const int ADS = 1013;
    }
}
