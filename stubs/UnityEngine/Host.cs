// Stand-in for the Unity engine's player loop (the host's part, namespace UnityStandIn): settings,
// scene loading from placeholder files, the frame loop, scripted mouse input and what a run recorded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityStandIn
{
    public static class Host
    {
        static string assetsPath;
        static string persistentDataPath;

        // The repository's "Assets" folder: found above the current directory (or the program's).
        public static string AssetsPath
        {
            get { return assetsPath ?? (assetsPath = FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory) ?? Path.GetFullPath("Assets")); }
            set { assetsPath = value; }
        }

        public static string PersistentDataPath
        {
            get
            {
                if (persistentDataPath == null)
                    persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn");
                Directory.CreateDirectory(persistentDataPath);
                return persistentDataPath;
            }
            set { persistentDataPath = value; }
        }

        public static int ScreenWidth { get; set; } = 1280;
        public static int ScreenHeight { get; set; } = 720;
        public static float FrameStep { get; set; } = 1f / 30f;
        public static bool QuitRequested { get; set; }
        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> Log = new List<string>();

        internal static double time;
        internal static int frame;
        // Root objects: the scene's, and the templates loaded from Resources and bundles.
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Scheduler.Invocation> invokes = new List<Scheduler.Invocation>();
        internal static readonly List<KeyValuePair<UnityEngine.Object, double>> destroyQueue = new List<KeyValuePair<UnityEngine.Object, double>>();
        static readonly List<Event> mouseEvents = new List<Event>();
        static KeyCode? key;

        static string FindAssets(string dir)
        {
            for (; dir != null; dir = Path.GetDirectoryName(dir))
                if (Directory.Exists(Path.Combine(dir, "Assets")) && Directory.Exists(Path.Combine(dir, "src")))
                    return Path.Combine(dir, "Assets");
            return null;
        }

        // Puts every root of a placeholder scene file into the scene; their scripts get Awake/OnEnable.
        public static GameObject[] LoadScene(string path)
        {
            if (!File.Exists(path)) path = Path.Combine(Path.GetDirectoryName(AssetsPath), path);
            SceneName = Path.GetFileNameWithoutExtension(path);
            var roots = new List<GameObject>();
            foreach (UnityEngine.Object o in Placeholders.Parse(File.ReadAllText(path), Path.GetFileNameWithoutExtension(path)))
                if (o is GameObject go) roots.Add(go);
            foreach (GameObject go in roots)
            {
                go.asset = false;
                GameObject.Sync(go);
            }
            return roots.ToArray();
        }

        public static void MouseDown(float x, float y) { mouseEvents.Add(new Event(EventType.MouseDown, new Vector3(x, y, 0f))); }
        public static void MouseDrag(float x, float y) { mouseEvents.Add(new Event(EventType.MouseDrag, new Vector3(x, y, 0f))); }
        public static void MouseUp(float x, float y) { mouseEvents.Add(new Event(EventType.MouseUp, new Vector3(x, y, 0f))); }
        public static void KeyDown(KeyCode k) { key = k; }

        // The scene loaded last, and the one Application.LoadLevel asks for at the end of the frame.
        public static string SceneName { get; private set; }
        internal static string nextScene;

        // One frame: Start, Update, Invoke, coroutines, LateUpdate, OnGUI (once per mouse event, then
        // a repaint), then the objects whose Destroy time has come.
        public static void Step()
        {
            frame++;
            time += FrameStep;
            Event[] events = mouseEvents.ToArray();
            mouseEvents.Clear();
            Input.pressedThisFrame = Array.Exists(events, e => e.type == EventType.MouseDown);
            if (events.Length > 0) Input.position = events[events.Length - 1].position;
            Input.keyDown = key;
            key = null;

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.onEnabled && !mb.started)
                {
                    mb.started = true;
                    if (Messages.Send(mb, "Start") is IEnumerator routine) Scheduler.Start(mb, routine, null);
                }
            SendAll("Update");
            Scheduler.RunInvokes();
            Scheduler.RunCoroutines();
            SendAll("LateUpdate");
            Vector3 mouse = Input.position;
            foreach (Event e in events)
            {
                Input.position = e.position;
                Event.current = e;
                SendAll("OnGUI");
            }
            Input.position = mouse;
            // Only this Repaint follows the mouse events, unlike Unity, which also calls OnGUI
            // with a Layout event before each event; this stub never sends Layout.
            Event.current = new Event(EventType.Repaint, mouse);
            SendAll("OnGUI");
            Event.current = null;

            foreach (var d in destroyQueue.ToArray())
                if (d.Value <= time + 1e-6)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.Key);
                }
            if (nextScene != null)
            {
                foreach (GameObject go in objects.ToArray())
                    if (!go.asset && (object)go.transform.parent == null) DestroyNow(go);
                LoadScene(Path.Combine(AssetsPath, "Scenes", nextScene + ".txt"));
                nextScene = null;
            }
        }

        // Frames until the given game time has passed or Application.Quit was called.
        public static void RunSeconds(float seconds)
        {
            double end = time + seconds;
            while (!QuitRequested && time + FrameStep / 2 < end) Step();
        }

        // Destroys every object and forgets time, input and what was recorded, for a fresh start.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            mouseEvents.Clear();
            key = Input.keyDown = null;
            Resources.loaded.Clear();
            time = 0;
            frame = 0;
            Input.position = Vector3.zero;
            Input.pressedThisFrame = false;
            Event.current = null;
            QuitRequested = false;
            nextScene = null;
            OpenedUrls.Clear();
            AndroidBridge.Calls.Clear();
            Log.Clear();
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.onEnabled && mb.started) Messages.Send(mb, message);
        }

        internal static List<Transform> Roots()
        {
            var roots = new List<Transform>();
            foreach (GameObject go in objects)
                if (!go.asset) roots.Add(go.transform);
            return roots;
        }

        // The scene's objects, each root followed by its children, depth first.
        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<Transform>();
            List<Transform> roots = Roots();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        // OnDisable for the enabled scripts, then OnDestroy for those that woke; a GameObject takes its
        // children with it.
        internal static void DestroyNow(UnityEngine.Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            var gone = new List<Component>();
            GameObject go = obj as GameObject;
            if ((object)go != null) Collect(go, gone);
            else if (obj is Component c) gone.Add(c);
            else { obj.destroyed = true; return; }

            foreach (Component c in gone)
                if (c is MonoBehaviour mb && mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Messages.Send(mb, "OnDisable");
                }
            foreach (Component c in gone)
                if (c is MonoBehaviour mb && mb.awoken) Messages.Send(mb, "OnDestroy");
            foreach (Component c in gone)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    behaviours.Remove(mb);
                    mb.StopAllCoroutines();
                    mb.CancelInvoke();
                }
                if ((object)go == null) c.gameObject.components.Remove(c);
                else c.gameObject.destroyed = true;
            }
            if ((object)go != null) go.transform.Detach();
        }

        static void Collect(GameObject go, List<Component> into)
        {
            into.AddRange(go.components);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, into);
        }
    }
}
