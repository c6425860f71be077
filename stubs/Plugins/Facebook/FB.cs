// Stands in for the Facebook SDK's FB (Facebook.Unity): init and read-permission login answer at once.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public static class FB
    {
        class LoginResult : ILoginResult
        {
            public string Error { get { return null; } }
            public bool Cancelled { get { return false; } }
            public string RawResult { get; set; }
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// Init marks the SDK ready and runs onInitComplete at once, and onHideUnity is ignored;
        /// the Facebook SDK finishes init asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Login always succeeds here with no dialog, listing every requested permission as
        /// granted.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            IsLoggedIn = true;
            var granted = permissions == null ? "" : "\"" + string.Join("\",\"", permissions) + "\"";
            callback?.Invoke(new LoginResult { RawResult = "{\"granted_permissions\":[" + granted + "]}" });
        }

        public static void LogOut() { IsLoggedIn = false; }
    }
}
