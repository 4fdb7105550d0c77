// Part of the stand-ins for the SDKs and the billing plug-in (Helpshift, Facebook, TalkingData,
// Bugly, Alipay, Google billing): the recorder they share, keeping each call as
// "Class.Method(arg, arg)" where a run can read it, and logging it.
using System.Collections.Generic;

public static class SdkCalls
{
    public static List<string> Calls = new List<string>();

    public static void Add(string call, params object[] args)
    {
        Calls.Add(call + "(" + string.Join(", ", args) + ")");
        UnityEngine.Debug.Log("SDK " + Calls[Calls.Count - 1]);
    }
}
