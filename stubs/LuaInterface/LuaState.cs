// Replaces tolua's LuaInterface.LuaState over KeraLua (Lua 5.4): the state with the standard libraries,
// print to the game's log, chunks and files, globals by dotted name, and the class registration the
// generated wraps use.
// A registered C# function never raises a Lua error itself, since a longjmp must not cross C# frames:
// on an exception it returns a mark and the message, and the Lua closure around it raises the error.
using System;
using System.Collections.Generic;
using System.Text;
using KeraLua;

namespace LuaInterface
{
    public class LuaState : IDisposable
    {
        // A class table is the metatable of its objects: methods are its fields, variables go through its
        // ".get"/".set" tables, and lookups that miss fall through to the class of the base type (".base").
        const string Setup = @"
local mark, free, log = ...
print = function(...)
    local t = table.pack(...)
    for i = 1, t.n do t[i] = tostring(t[i]) end
    log(table.concat(t, '\t'))
end
local function index(t, k)
    local c = type(t) == 'userdata' and getmetatable(t) or t
    while c do
        local v = rawget(c, k)
        if v ~= nil then return v end
        v = c['.get'][k]
        if v then return v(t) end
        c = rawget(c, '.base')
    end
end
local function newindex(t, k, v)
    local c = type(t) == 'userdata' and getmetatable(t) or t
    while c do
        local f = c['.set'][k]
        if f then return f(t, v) end
        c = rawget(c, '.base')
    end
    if type(t) ~= 'table' then error('field or property ' .. tostring(k) .. ' does not exist', 2) end
    rawset(t, k, v)
end
local classmeta = { __index = index, __newindex = newindex }
local function newclass(base)
    return setmetatable({ ['.base'] = base, ['.get'] = {}, ['.set'] = {}, __index = index, __newindex = newindex, __gc = free }, classmeta)
end
local function check(r, ...)
    if rawequal(r, mark) then error((...), 0) end
    return r, ...
end
local function wrap(f)
    return function(...) return check(f(...)) end
end
local function path(name)
    local v = _G
    for k in string.gmatch(name, '[^.]+') do
        if type(v) ~= 'table' and type(v) ~= 'userdata' then return nil end
        v = v[k]
    end
    return v
end
return wrap, newclass, setmetatable({}, { __mode = 'v' }), newclass(), path, debug.traceback";

        static readonly IntPtr ErrorMark = new IntPtr(0x7E5A);
        // Every delegate handed to Lua stays here, so the GC does not collect it.
        static readonly List<KeraLua.LuaFunction> functions = new List<KeraLua.LuaFunction> { ToLua.Free, Print };
        readonly Lua L;

        public LuaState()
        {
            L = new Lua();
            L.Encoding = Encoding.UTF8;
            L.LoadString(Setup, "tolua");
            L.PushLightUserData(ErrorMark);
            L.PushCFunction(functions[0]);
            L.PushCFunction(functions[1]);
            L.PCall(3, 6, 0);
            foreach (string name in new[] { ".traceback", ".path", "System.Object", ".ubox", ".newclass", ".wrap" })
                L.SetField((int)LuaRegistry.Index, name);
        }

        public void Dispose()
        {
            L.Close();
        }

        public void DoString(string chunk, string chunkName = "chunk")
        {
            Run(L.LoadString(chunk, chunkName));
        }

        public void DoFile(string fileName)
        {
            Run(L.LoadFile(fileName));
        }

        // A failing chunk or file is logged, and the program carries on.
        void Run(LuaStatus status)
        {
            if (status == LuaStatus.OK)
            {
                L.GetField(LuaRegistry.Index, ".traceback");
                L.Insert(-2);
                status = L.PCall(0, 0, -2);
                L.Remove(status == LuaStatus.OK ? -1 : -2);
            }
            if (status != LuaStatus.OK)
            {
                UnityEngine.Debug.LogError(L.ToString(-1, false));
                L.Pop(1);
            }
        }

        // require also looks for name.lua in this folder.
        public void AddSearchPath(string path)
        {
            L.LoadString("package.path = ... .. '/?.lua;' .. package.path");
            L.PushString(path);
            L.PCall(1, 0, 0);
        }

        // Null when the dotted name is not a function.
        public LuaFunction GetFunction(string name)
        {
            LuaFunction func = PushPath(name) == LuaType.Function ? new LuaFunction(L, -1) : null;
            L.Pop(1);
            return func;
        }

        // The value of a global by dotted name (see ToLua.ToVar).
        public object this[string name]
        {
            get
            {
                PushPath(name);
                object value = ToLua.ToVar(L, -1);
                L.Pop(1);
                return value;
            }
        }

        LuaType PushPath(string name)
        {
            L.GetField(LuaRegistry.Index, ".path");
            L.PushString(name);
            if (L.PCall(1, 1, 0) != LuaStatus.OK)
            {
                L.Pop(1);
                L.PushNil();
            }
            return L.Type(-1);
        }

        // The class table stays on the stack until EndClass; it is also the global of the type's full name.
        public void BeginClass(Type type, Type baseType, string attachedModule)
        {
            L.GetField(LuaRegistry.Index, ".newclass");
            ToLua.PushClass(L, baseType);
            L.PCall(1, 1, 0);
            L.PushCopy(-1);
            L.SetField((int)LuaRegistry.Index, type.FullName);
            string[] names = type.FullName.Split('.');
            L.PushGlobalTable();
            for (int i = 0; i < names.Length - 1; i++)
            {
                L.PushString(names[i]);
                if (L.RawGet(-2) != LuaType.Table)
                {
                    L.Pop(1);
                    L.NewTable();
                    L.PushString(names[i]);
                    L.PushCopy(-2);
                    L.RawSet(-4);
                }
                L.Remove(-2);
            }
            L.PushString(names[names.Length - 1]);
            L.PushCopy(-3);
            L.RawSet(-3);
            L.Pop(1);
        }

        public void EndClass()
        {
            L.Pop(1);
        }

        public void RegFunction(string name, LuaCSFunction func)
        {
            L.PushString(name);
            PushWrapped(func);
            L.RawSet(-3);
        }

        public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
        {
            SetAccessor(".get", name, get);
            if (set != null)
                SetAccessor(".set", name, set);
        }

        void SetAccessor(string table, string name, LuaCSFunction func)
        {
            L.PushString(table);
            L.RawGet(-2);
            L.PushString(name);
            PushWrapped(func);
            L.RawSet(-3);
            L.Pop(1);
        }

        void PushWrapped(LuaCSFunction func)
        {
            KeraLua.LuaFunction f = l => Call(func, l);
            functions.Add(f);
            L.GetField(LuaRegistry.Index, ".wrap");
            L.PushCFunction(f);
            L.PCall(1, 1, 0);
        }

        // Lua's print writes to the game's log.
        static int Print(IntPtr L)
        {
            UnityEngine.Debug.Log(Lua.FromIntPtr(L).ToString(1, false));
            return 0;
        }

        static int Call(LuaCSFunction func, IntPtr L)
        {
            try
            {
                return func(L);
            }
            catch (Exception e)
            {
                Lua l = Lua.FromIntPtr(L);
                l.SetTop(0);
                l.PushLightUserData(ErrorMark);
                l.PushString(e.Message);
                return 2;
            }
        }
    }
}
