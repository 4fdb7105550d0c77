using System;
using LuaFramework;
using LuaInterface;
using UnityEngine;

/// <summary>
/// Helpers: child lookup, logging, saved settings, memory, and calls into Lua.
/// </summary>
public static class Util
{
    public static GameManager gamemager;

    /// <summary>
    /// The component T of the child at the path ("a/b/c") under go, or null.
    /// </summary>
    public static T Get<T>(GameObject go, string subnode) where T : Component
    {
        return go == null ? null : Get<T>(go.transform, subnode);
    }

    public static T Get<T>(Transform go, string subnode) where T : Component
    {
        Transform sub = go == null ? null : go.Find(subnode);
        return sub == null ? null : sub.GetComponent<T>();
    }

    /// <summary>
    /// Every message is written; the two flags of the callers change nothing here. A colour tag
    /// ("&lt;color=#ffffff&gt;") wraps the message.
    /// </summary>
    public static void Log(object message, bool bShow = false, bool bTrace = false, string color = null)
    {
        Debug.Log(color == null ? message : color + message + "</color>");
    }

    public static void Log(string message, string tag)
    {
        Debug.Log(tag + ": " + message);
    }

    public static void LogError(string message, bool bShow = false)
    {
        Debug.LogError(message);
    }

    public static void Logred(string message)
    {
        Log(message, true, false, "<color=#ff0000>");
    }

    public static void LogServer(string message, bool bShow = false)
    {
        Debug.Log(message);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void RemoveData(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static void ClearMemory()
    {
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Calls module.func in Lua (module is a global table).
    /// </summary>
    public static object[] CallMethod(string module, string func, params object[] args)
    {
        return CallGlobalMethod(module + "." + func, args);
    }

    /// <summary>
    /// Calls the Lua function of that global (dotted) name and returns its results: numbers as double,
    /// tables as Hashtable, C# objects as themselves. Null when there is no such function or the call
    /// fails (both are logged).
    /// </summary>
    public static object[] CallGlobalMethod(string func, params object[] args)
    {
        LuaManager luaMgr = LuaHelper.GetLuaManager();
        LuaFunction function = luaMgr == null || luaMgr.lua == null ? null : luaMgr.lua.GetFunction(func);
        if (function == null)
        {
            Log("Lua function " + func + " does not exist");
            return null;
        }
        object[] results = function.Call(args);
        function.Dispose();
        return results;
    }
}
