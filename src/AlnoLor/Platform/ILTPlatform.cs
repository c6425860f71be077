/*
 * Contract for platform setup, analytics keys and opening the store page.
 */
namespace AlnoLor
{
    /// <summary>
    /// 平台相关功能
    /// </summary>
    public interface ILTPlatform
    {
        void Init();
        void InitUM(string appKey, string channelId);
        void GoToMarket();
    }
}
