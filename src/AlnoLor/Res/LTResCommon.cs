/*
 * Holds the platform folder names and the local version file name as shared constants, plus an
 * empty class for resource version information.
 */
namespace AlnoLor.Res
{
    /// <summary>
    /// 资源的平台目录名和本地版本文件名
    /// </summary>
    public static class LTResCommon
    {
        public const string Path_Android = "android";
        public const string Path_IOS = "ios";
        public const string Path_PC = "pc";
        public const string localVersionName = "version.txt";
    }

    /// <summary>
    /// 资源版本信息
    /// </summary>
    public class LTLocalVersion
    {
    }
}
