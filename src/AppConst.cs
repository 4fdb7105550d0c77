using UnityEngine;

/// <summary>
/// The game's settings. They are plain static fields, so a run can change them before the start.
/// </summary>
public static class AppConst
{
    /// <summary>Login channel, a ChannelType value; also the index into the KeyConst arrays.</summary>
    public static int nLoginType = (int)ChannelType.test_fj;
    /// <summary>Starts the platform SDKs (analytics, support, Facebook, the Java side).</summary>
    public static bool bUseVelroZoSDK = false;
    /// <summary>Lets the hidden test button turn on reporting and open the server picker.</summary>
    public static bool bTestMode = false;
    /// <summary>Logs every packet sent to the game server.</summary>
    public static bool bPostInfoToServer = false;

    public static string strGameVersion = "1.0.0";
    /// <summary>Version written into the local database; a different one makes a fresh copy.</summary>
    public static string strDBVersion = "1";

    /// <summary>Checks for a resource update before loading the game.</summary>
    public static bool UpdateMode = false;
    /// <summary>Fetches the Lua scripts from the server instead of the local Lua folder.</summary>
    public static bool LuaServerMode = false;
    /// <summary>Lua scripts come packed in bundles rather than as files.</summary>
    public static bool LuaBundleMode = false;

    /// <summary>Folder holding the game's Lua scripts (name.lua).</summary>
    public static string LuaPath = Application.dataPath + "/Lua";
}
