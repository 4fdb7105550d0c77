// Stand-in for the Unity engine (UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJNI,
// AndroidJNIHelper, jvalue): the bridge to the Android device's Java side. There is no device: each
// call is recorded in UnityStandIn.AndroidBridge.Calls and answers its type's default, or what a
// test set in AndroidBridge.Answers.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityStandIn
{
    public record AndroidCall(string Class, string Method, object[] Args);

    public static class AndroidBridge
    {
        public static readonly List<AndroidCall> Calls = new List<AndroidCall>();
        // What the Java side answers, by method or field name, as a test sets it (an exception is
        // thrown); a name not set answers its type's default. Host.Reset leaves it.
        public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();

        internal static T Record<T>(string className, string method, object[] args)
        {
            Calls.Add(new AndroidCall(className, method, args ?? new object[0]));
            object answer;
            if (!Answers.TryGetValue(method, out answer)) return default(T);
            if (answer is Exception) throw (Exception)answer;
            return (T)answer;
        }
    }
}

namespace UnityEngine
{
#pragma warning disable CS8981 // Unity's own lower-case name
    public struct jvalue
    {
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        // A new Java object is recorded as a call of "<init>"; a class (args null) is not.
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            if (args != null) AndroidBridge.Record<object>(className, "<init>", args);
        }

        public void Dispose() { }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return AndroidBridge.Record<ReturnType>(className, methodName, args); }
        public void CallStatic(string methodName, params object[] args) { AndroidBridge.Record<object>(className, methodName, args); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return AndroidBridge.Record<ReturnType>(className, methodName, args); }
        public FieldType GetStatic<FieldType>(string fieldName) { return AndroidBridge.Record<FieldType>(className, fieldName, null); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, null) { }
    }

    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            return AndroidBridge.Record<IntPtr>("AndroidJNI", "CallObjectMethod", new object[] { obj, methodID, args });
        }
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
        {
            return AndroidBridge.Record<IntPtr>("AndroidJNIHelper", "GetMethodID", new object[] { javaClass, methodName, signature });
        }

        public static jvalue[] CreateJNIArgArray(object[] args) { return new jvalue[args.Length]; }
    }
}
