/*
 * Holds the message name string for opening the idle screen.
 */
namespace MainGame.UI
{
    /// <summary>
    /// 界面消息名
    /// </summary>
    static class NtMessage
    {
        public const string OPEN_IDLE_UI = "OPEN_IDLE_UI";
    }
}
