// Stand-in for the Unity engine (UnityEngine.Object): names, null checks that see destroyed objects
// as null, Instantiate (a deep copy of a hierarchy) and Destroy (at the end of the frame or later).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string m_Name = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed;
            bool yNull = (object)y == null || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)go == null)
            {
                // Unity copies a plain asset's serialized fields into the clone, but this copy is
                // shallow, so its arrays, lists and class objects stay shared with the original.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(go, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map, typeof(Object));
            clone.name = go.name + "(Clone)";
            clone.transform.localPosition = go.transform.position;
            clone.asset = false;
            GameObject.Sync(clone);
            return (Object)map[original];
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Host.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Host.time + t));
        }

        // Builds the copy as a template outside the scene, so no message runs before the fields are in.
        static GameObject CopyTree(GameObject go, Dictionary<object, object> map)
        {
            var copy = new GameObject(go.name, true);
            copy.tag = go.tag;
            copy.layer = go.layer;
            copy.activeSelfField = go.activeSelf;
            if (go.transform is RectTransform) copy.UseRectTransform();
            map[go] = copy;
            foreach (Component c in go.components)
            {
                if (c is Transform) { map[c] = copy.transform; continue; }
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in go.transform.children)
                copy.transform.AddChild(CopyTree(child.gameObject, map).transform, -1);
            return copy;
        }

        // Copies the instance fields below stopAt (inherited too), except [NonSerialized] ones and, as
        // Unity does, the private fields of scripts; references into the copied hierarchy are pointed
        // into the copy.
        static void CopyFields(object from, object to, Dictionary<object, object> map, Type stopAt)
        {
            for (Type t = from.GetType(); t != stopAt && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || t.Assembly == typeof(Object).Assembly))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        // Through the constructor without parameters when there is one.
        internal static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object done;
            if (map.TryGetValue(v, out done)) return done;
            Type t = v.GetType();
            if (v is Array a && a.Rank == 1)
            {
                var copy = (Array)a.Clone();
                map[v] = copy;
                if (!t.GetElementType().IsPrimitive)
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Plain [Serializable] classes of the game and the plug-ins are copied like Unity does.
            if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(v is Object) && !(v is Delegate) && t.Assembly != typeof(object).Assembly)
            {
                object copy = New(t);
                // The map keeps one copy per object, so references that were shared stay shared.
                // Unity, without [SerializeReference], gives each field its own copy.
                map[v] = copy;
                CopyFields(v, copy, map, typeof(object));
                return copy;
            }
            // A Dictionary or a class without [Serializable] comes back as is, so clone and
            // original share it. Unity does not serialize such fields, so its clone keeps what its
            // own initializer made.
            return v;
        }
    }
}
