using System.Collections;
using LuaFramework;

/// <summary>
/// Data the Lua side holds, in C# form.
/// </summary>
public static class DataConver
{
    /// <summary>
    /// The Lua table in the global of that name as a Hashtable: nested tables are Hashtables, and numbers,
    /// keys included, are doubles. Empty when there is no such table.
    /// </summary>
    public static Hashtable GetPanelData(string name)
    {
        LuaManager luaMgr = LuaHelper.GetLuaManager();
        Hashtable data = luaMgr == null || luaMgr.lua == null ? null : luaMgr.lua[name] as Hashtable;
        return data ?? new Hashtable();
    }
}
