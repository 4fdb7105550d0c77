// Stand-in for the Unity engine (UnityEngine.GameObject): a node of the scene graph holding its
// components, with active state, tag, layer, lookups by path and tag, and SendMessage.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        // A template outside the scene (a loaded prefab, or a copy being built): no messages, not found.
        internal bool asset;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            tag = "Untagged";
            m_Transform = new Transform();
            Attach(m_Transform);
            Host.objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, whose setter throws for a tag the
        /// project does not define.
        /// </summary>
        public string tag { get; set; }
        /// <summary>
        /// Any int is kept as the layer here, while Unity allows only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfField) return false;
                Transform p = m_Transform.parent;
                return (object)p == null ? !asset : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Sync(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            if (type == null) return null;
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t) found.Add(t);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, includeInactive, found);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) { UseRectTransform(); return m_Transform; }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Sync(this, false);
            return c;
        }

        // Calls the named method (private too, with no parameter or one) on every script of an active object.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour mb && Messages.Call(mb, methodName, value, true)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Unity's rule: "/a/b" is matched from a root, "a/b" against the end of any object's path.
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string path = fromRoot ? name.Substring(1) : name;
            foreach (GameObject go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                string full = go.Path();
                if (full == path || (!fromRoot && full.EndsWith("/" + path))) return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined just finds nothing here, unlike Unity, which throws for a tag
        /// the project does not define.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Host.SceneObjects())
                if (go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

        internal string Path()
        {
            Transform p = m_Transform.parent;
            return (object)p == null ? name : p.gameObject.Path() + "/" + name;
        }

        internal void Attach(Component c)
        {
            c.gameObjectField = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Host.behaviours.Add(mb);
        }

        internal void UseRectTransform()
        {
            if (m_Transform is RectTransform) return;
            var rt = new RectTransform();
            m_Transform.MoveTo(rt);
            components[components.IndexOf(m_Transform)] = rt;
            rt.gameObjectField = this;
            m_Transform = rt;
        }

        // Brings the scripts of go and of its children in line with whether they are active now:
        // Awake once, OnEnable/OnDisable on each change, coroutines stopped on deactivation.
        internal static void Sync(GameObject go, bool children = true)
        {
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && (object)mb.gameObjectField == go) mb.Sync(active);
            if (children)
                foreach (Transform child in go.transform.children.ToArray())
                    Sync(child.gameObject);
        }
    }
}
