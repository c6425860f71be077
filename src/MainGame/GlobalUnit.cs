/*
 * Static fields give the game one place to reach shared services; only the network time service is
 * created here, during static initialisation, and the others start null.
 */
namespace MainGame
{
    /// <summary>
    /// 全局的单元
    /// </summary>
    static class GlobalUnit
    {
        public static AlnoLor.LTAnalytics analytics;
        public static SignManager signManager;
        public static GuideManager guideManager;
        public static GameConfigManager gameConfig;
        public static AudioManager audioManager;
        public static FollowCamera followCamera;
        public static NetTimeManager netTimeManager = new NetTimeManager();
    }
}
