// Replaces tolua's LuaInterface.ToLua, LuaCSFunction, LuaOut<T> and MonoPInvokeCallbackAttribute:
// a C# object goes to Lua as a userdata holding a handle into the object table below, with the class
// table of its type (or of its nearest registered base type) as metatable. Lua itself is KeraLua's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KeraLua;

namespace LuaInterface
{
    public delegate int LuaCSFunction(IntPtr L);

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }

    // Pushed in place of an out argument of type T.
    public class LuaOut<T> { }

    public static class ToLua
    {
        // Handles are never reused, so a stale userdata finds nothing rather than another object.
        static readonly Dictionary<int, object> objects = new Dictionary<int, object>();
        static readonly Dictionary<object, int> handles = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        static int lastHandle;

        // Errors raised here are exceptions; LuaState turns them into Lua errors.
        public static void CheckArgsCount(IntPtr L, int count)
        {
            int n = Lua.FromIntPtr(L).GetTop();
            if (n != count)
                throw new Exception(string.Format("no overload for method takes '{0}' arguments", n));
        }

        public static object CheckObject(IntPtr L, int pos, Type type)
        {
            Lua l = Lua.FromIntPtr(L);
            object obj = ToObject(l, pos);
            if (obj != null ? type.IsInstanceOfType(obj) : l.IsNil(pos) && !type.IsValueType)
                return obj;
            // Enums reach Lua as numbers (see PushVar), so they are taken back from numbers.
            if (type.IsEnum && l.Type(pos) == LuaType.Number)
                return Enum.ToObject(type, (long)l.ToNumber(pos));
            throw ArgError(l, pos, type.Name);
        }

        public static object CheckUnityObject(IntPtr L, int pos, Type type)
        {
            object obj = CheckObject(L, pos, type);
            return (UnityEngine.Object)obj == null ? null : obj;
        }

        internal static Exception ArgError(Lua l, int pos, string expected)
        {
            object obj = ToObject(l, pos);
            string got = obj != null ? obj.GetType().Name : l.TypeName(l.Type(pos));
            return new Exception(string.Format("bad argument #{0} ({1} expected, got {2})", pos, expected, got));
        }

        public static object ToObject(IntPtr L, int pos)
        {
            return ToObject(Lua.FromIntPtr(L), pos);
        }

        static object ToObject(Lua l, int pos)
        {
            object obj;
            int h = Handle(l, pos);
            return h != 0 && objects.TryGetValue(h, out obj) ? obj : null;
        }

        static int Handle(Lua l, int pos)
        {
            return l.Type(pos) == LuaType.UserData && l.RawLen(pos) == 4 ? Marshal.ReadInt32(l.ToUserData(pos)) : 0;
        }

        // __gc of every class table: the object leaves the table when Lua collects its userdata.
        internal static int Free(IntPtr L)
        {
            object obj;
            int h = Handle(Lua.FromIntPtr(L), 1), cur;
            if (objects.Remove(h, out obj) && handles.TryGetValue(obj, out cur) && cur == h)
                handles.Remove(obj);
            return 0;
        }

        public static void Push(IntPtr L, UnityEngine.Object obj)
        {
            PushObject(L, obj == null ? null : obj);
        }

        public static void Push(IntPtr L, Array array)
        {
            PushObject(L, array);
        }

        public static void PushOut<T>(IntPtr L, LuaOut<T> lout)
        {
            PushObject(L, lout);
        }

        public static void PushObject(IntPtr L, object obj)
        {
            PushObject(Lua.FromIntPtr(L), obj);
        }

        // The same object gets the same userdata while Lua holds it (weak table ".ubox").
        static void PushObject(Lua l, object obj)
        {
            if (obj == null)
            {
                l.PushNil();
                return;
            }
            l.GetField(LuaRegistry.Index, ".ubox");
            int h;
            if (handles.TryGetValue(obj, out h))
            {
                if (l.RawGetInteger(-1, h) == LuaType.UserData)
                {
                    l.Remove(-2);
                    return;
                }
                l.Pop(1);
            }
            h = ++lastHandle;
            objects[h] = obj;
            handles[obj] = h;
            Marshal.WriteInt32(l.NewUserData(4), h);
            PushClass(l, obj.GetType());
            l.SetMetaTable(-2);
            l.PushCopy(-1);
            l.RawSetInteger(-3, h);
            l.Remove(-2);
        }

        // The class table of the type or of its nearest registered base ("System.Object" is the plain one).
        internal static void PushClass(Lua l, Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                if (l.GetField(LuaRegistry.Index, type.FullName) == LuaType.Table)
                    return;
                l.Pop(1);
            }
            l.PushNil();
        }

        // A whole number goes as a Lua integer, so it reads as 4 rather than 4.0, as under the Lua 5.1 of tolua.
        internal static void PushNumber(Lua l, double d)
        {
            if (d == Math.Floor(d) && d >= long.MinValue && d < long.MaxValue)
                l.PushInteger((long)d);
            else
                l.PushNumber(d);
        }

        // Any C# value: numbers and enums as numbers, Vector3 as a table {x, y, z}, other objects as userdata.
        internal static void PushVar(Lua l, object obj)
        {
            TypeCode code = Convert.GetTypeCode(obj);
            if (obj is bool)
                l.PushBoolean((bool)obj);
            else if (obj is string)
                l.PushString((string)obj);
            else if (obj is LuaFunction)
                ((LuaFunction)obj).Push();
            else if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
                PushNumber(l, Convert.ToDouble(obj));
            else if (obj is UnityEngine.Vector3)
            {
                UnityEngine.Vector3 v = (UnityEngine.Vector3)obj;
                l.CreateTable(0, 3);
                PushNumber(l, v.x);
                l.SetField(-2, "x");
                PushNumber(l, v.y);
                l.SetField(-2, "y");
                PushNumber(l, v.z);
                l.SetField(-2, "z");
            }
            else
                PushObject(l, obj);
        }

        // Any Lua value: numbers as double, tables as Hashtable (nested tables too), functions as LuaFunction.
        internal static object ToVar(Lua l, int pos)
        {
            switch (l.Type(pos))
            {
                case LuaType.Boolean: return l.ToBoolean(pos);
                case LuaType.Number: return l.ToNumber(pos);
                case LuaType.String: return l.ToString(pos, false);
                case LuaType.Function: return new LuaFunction(l, pos);
                case LuaType.UserData: return ToObject(l, pos);
                case LuaType.Table:
                    Hashtable table = new Hashtable();
                    pos = l.AbsIndex(pos);
                    l.PushNil();
                    while (l.Next(pos))
                    {
                        object key = ToVar(l, -2);
                        if (key != null)
                            table[key] = ToVar(l, -1);
                        l.Pop(1);
                    }
                    return table;
            }
            return null;
        }
    }
}
