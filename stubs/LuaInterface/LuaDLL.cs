// Replaces tolua's LuaInterface.LuaDLL (the native Lua API) with the calls the wraps make, over KeraLua.
// The error calls throw: LuaState catches the exception and the Lua error is raised on the Lua side.
using System;
using KeraLua;

namespace LuaInterface
{
    public static class LuaDLL
    {
        public static int luaL_error(IntPtr L, string message)
        {
            throw new Exception(message);
        }

        public static int toluaL_exception(IntPtr L, Exception e)
        {
            throw new Exception(e.Message, e);
        }

        public static void lua_pushboolean(IntPtr L, bool value)
        {
            Lua.FromIntPtr(L).PushBoolean(value);
        }

        public static void lua_pushstring(IntPtr L, string value)
        {
            Lua.FromIntPtr(L).PushString(value);
        }

        public static void lua_pushnil(IntPtr L)
        {
            Lua.FromIntPtr(L).PushNil();
        }

        public static void lua_pushnumber(IntPtr L, double value)
        {
            ToLua.PushNumber(Lua.FromIntPtr(L), value);
        }

        public static double luaL_checknumber(IntPtr L, int pos)
        {
            Lua l = Lua.FromIntPtr(L);
            double? value = l.ToNumberX(pos);
            if (value == null)
                throw ToLua.ArgError(l, pos, "number");
            return value.Value;
        }

        public static bool luaL_checkboolean(IntPtr L, int pos)
        {
            Lua l = Lua.FromIntPtr(L);
            if (l.Type(pos) != LuaType.Boolean)
                throw ToLua.ArgError(l, pos, "boolean");
            return l.ToBoolean(pos);
        }
    }
}
