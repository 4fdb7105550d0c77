// Stand-in for the Bugly crash-reporting SDK (BuglyAgent): nothing is reported; each call is
// recorded in SdkCalls.
public class BuglyAgent
{
    public static void InitWithAppId(string appId)
    {
        SdkCalls.Add("BuglyAgent.InitWithAppId", appId);
    }

    public static void EnableExceptionHandler()
    {
        SdkCalls.Add("BuglyAgent.EnableExceptionHandler");
    }

    public static void SetUserId(string userId)
    {
        SdkCalls.Add("BuglyAgent.SetUserId", userId);
    }
}
