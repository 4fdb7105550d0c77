// Replaces tolua's LuaInterface.LuaFunction: a Lua function held in the registry of its KeraLua state.
using System;
using KeraLua;

namespace LuaInterface
{
    public class LuaFunction : IDisposable
    {
        readonly Lua L;
        int reference;

        internal LuaFunction(Lua l, int pos)
        {
            l.PushCopy(pos);
            reference = l.Ref(LuaRegistry.Index);
            L = l.MainThread;
        }

        internal void Push()
        {
            L.RawGetInteger(LuaRegistry.Index, reference);
        }

        // Returns the function's results (see ToLua.ToVar), or null when the state is closed or the call
        // fails; the error is logged with its traceback.
        public object[] Call(params object[] args)
        {
            if (L.Handle == IntPtr.Zero)
                return null;
            int top = L.GetTop();
            L.GetField(LuaRegistry.Index, ".traceback");
            Push();
            int count = args == null ? 0 : args.Length;
            for (int i = 0; i < count; i++)
                ToLua.PushVar(L, args[i]);
            if (L.PCall(count, -1, top + 1) != LuaStatus.OK)
            {
                UnityEngine.Debug.LogError(L.ToString(-1, false));
                L.SetTop(top);
                return null;
            }
            object[] results = new object[L.GetTop() - top - 1];
            for (int i = 0; i < results.Length; i++)
                results[i] = ToLua.ToVar(L, top + 2 + i);
            L.SetTop(top);
            return results;
        }

        public void Dispose()
        {
            if (L.Handle != IntPtr.Zero)
                L.Unref(LuaRegistry.Index, reference);
            reference = -1; // LUA_REFNIL: pushes nil, and unref ignores it
        }
    }
}
