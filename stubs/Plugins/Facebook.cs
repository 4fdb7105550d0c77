// Stand-in for the Facebook SDK (Facebook.Unity.FB and its result types): Init answers at once
// and a login is answered as cancelled, since no Facebook app is there to sign in with; only a
// test may set the next login's answer, through TestNextLogin. Each call is recorded in SdkCalls.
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

    public interface ILoginResult : IResult
    {
    }

    class LoginResult : ILoginResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
    }

    public static class FB
    {
        private static ILoginResult nextLogin;

        // For tests only: the next LogInWithReadPermissions answers with this result.
        public static void TestNextLogin(ILoginResult result)
        {
            nextLogin = result;
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            SdkCalls.Add("FB.Init");
            onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            SdkCalls.Add("FB.LogInWithReadPermissions", string.Join(" ", permissions));
            ILoginResult result = nextLogin ?? new LoginResult { Cancelled = true, RawResult = "{\"cancelled\":true}" };
            nextLogin = null;
            callback(result);
        }
    }
}
