// Stand-in for the Unity engine's script runtime: messages found by name through reflection, and the
// coroutine and Invoke schedulers that the frame loop (Host.Step) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
    // What a coroutine can wait on besides the engine's own yields (WWW, AsyncOperation, Coroutine).
    public interface IWait
    {
        bool keepWaiting { get; }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string), List<MethodInfo>> cache = new Dictionary<(Type, string), List<MethodInfo>>();

        // mode 0: no parameter only; 1: rather no parameter; 2: rather one parameter.
        // The most derived declaration wins, private ones too.
        internal static MethodInfo Find(Type type, string name, int mode)
        {
            List<MethodInfo> list;
            if (!cache.TryGetValue((type, name), out list))
            {
                list = new List<MethodInfo>();
                for (Type t = type; t != null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                cache[(type, name)] = list;
            }
            MethodInfo none = list.Find(m => m.GetParameters().Length == 0);
            MethodInfo one = list.Find(m => m.GetParameters().Length == 1);
            return mode == 0 ? none : mode == 1 ? none ?? one : one ?? none;
        }

        internal static object Run(MonoBehaviour mb, MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
                args = new[] { value == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : value };
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Failed to call function " + m.Name + " of class " + mb.GetType().Name + ": " + e.Message);
            }
            return null;
        }

        // A message of the engine (Awake, Update...): called when the script has it.
        internal static object Send(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, 0);
            return m == null ? null : Run(mb, m, null);
        }

        internal static bool Call(MonoBehaviour mb, string name, object value, bool withValue)
        {
            MethodInfo m = Find(mb.GetType(), name, withValue && value != null ? 2 : 1);
            if (m == null) return false;
            Run(mb, m, value);
            return true;
        }
    }

    internal static class Scheduler
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double due;
            internal float rate;
        }

        // Runs the routine at once up to its first yield, as Unity does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            Host.coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    // Whoever waits on a finished coroutine goes on in the same frame.
                    foreach (Coroutine parent in Host.coroutines.ToArray())
                        if (!parent.done && ReferenceEquals(parent.wait, co)) Advance(parent);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
                return;
            }
            object y = co.routine.Current;
            co.frame = Host.frame;
            // WaitForSeconds is counted on Host.time, which this stub also hands out as both
            // Time.time and Time.unscaledTime, so no time scale stretches the wait, whereas
            // Unity's WaitForSeconds runs on scaled time.
            if (y is WaitForSeconds w) co.until = Host.time + w.seconds;
            if (y is IEnumerator nested) y = Start(co.owner, nested, null);
            co.wait = y;
        }

        static bool Ready(Coroutine co)
        {
            if (co.wait is WaitForSeconds) return Host.time >= co.until - 1e-6;
            if (co.wait is IWait w) return !w.keepWaiting;
            // Any other yielded value, null included, resumes on a later frame. Unity resumes a
            // WaitForEndOfFrame at the end of the frame it was yielded in, but here it would wait
            // for the next frame like null.
            return Host.frame > co.frame;
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine co in Host.coroutines.ToArray())
                if (!co.done && Ready(co)) Advance(co);
            Host.coroutines.RemoveAll(co => co.done);
        }

        internal static void RunInvokes()
        {
            foreach (Invocation inv in Host.invokes.ToArray())
            {
                if (Host.time < inv.due - 1e-6 || !Host.invokes.Contains(inv)) continue;
                if (inv.rate >= 0f) inv.due += inv.rate;
                else Host.invokes.Remove(inv);
                if (!Messages.Call(inv.owner, inv.methodName, null, false))
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.methodName + " couldn't be called.");
            }
        }
    }
}
