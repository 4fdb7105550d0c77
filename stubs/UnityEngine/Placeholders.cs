// Stand-in for the Unity engine's asset loading (namespace UnityStandIn): reads the placeholder text
// format that stands for prefabs, bundles and scenes.
//   == assetName [@Type]           starts an asset; @Type makes a plain asset of that type
//   path | key=value ... | Type ...   one GameObject (settings: tag layer active pos scale size Type.member)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
    internal static class Placeholders
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // The GameObjects come back as templates outside the scene.
        internal static List<UnityEngine.Object> Parse(string text, string fileName)
        {
            var assets = new List<UnityEngine.Object>();
            var nodes = new Dictionary<string, GameObject>();
            var settings = new List<Action>();
            string[] lines = text.Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("=="))
                {
                    string[] head = line.Substring(2).Split('@');
                    nodes.Clear();
                    if (head.Length > 1)
                    {
                        var plain = (UnityEngine.Object)UnityEngine.Object.New(FindType(head[1].Trim(), fileName, n));
                        plain.name = head[0].Trim();
                        assets.Add(plain);
                    }
                    continue;
                }
                string[] fields = line.Split('|');
                string path = fields[0].Trim();
                int slash = path.LastIndexOf('/');
                var go = new GameObject(path.Substring(slash + 1), true);
                if (slash < 0) assets.Add(go);
                else
                {
                    GameObject parent;
                    if (!nodes.TryGetValue(path.Substring(0, slash), out parent))
                        throw new FormatException(fileName + " line " + (n + 1) + ": no parent line for " + path);
                    parent.transform.AddChild(go.transform, -1);
                }
                nodes[path] = go;
                if (fields.Length > 2)
                    foreach (string type in fields[2].Split(' ', StringSplitOptions.RemoveEmptyEntries))
                        go.AddComponent(FindType(type, fileName, n));
                if (fields.Length > 1)
                    foreach (string setting in fields[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
                        settings.Add(() => Apply(go, setting));
            }
            // Once every node is there, so a setting may name a node further down.
            foreach (Action apply in settings) apply();
            return assets;
        }

        static void Apply(GameObject go, string setting)
        {
            int eq = setting.IndexOf('=');
            string key = setting.Substring(0, eq), value = setting.Substring(eq + 1);
            string[] parts = value.Split(',');
            float[] v = Floats(parts);
            switch (key)
            {
                case "tag": go.tag = value; break;
                case "layer": go.layer = int.TryParse(value, out int layer) ? layer : LayerMask.NameToLayer(value); break;
                case "active": go.activeSelfField = value != "0"; break;
                case "pos": go.transform.localPosition = new Vector3(v[0], v[1], v[2]); break;
                case "scale": go.transform.localScale = new Vector3(v[0], v[1], v[2]); break;
                case "size":
                    if (go.transform is RectTransform rt) rt.sizeDelta = new Vector2(v[0], v[1]);
                    BoxCollider box = go.GetComponent<BoxCollider>();
                    if (box != null) box.size = new Vector3(v[0], v[1], parts.Length > 2 ? v[2] : box.size.z);
                    break;
                default:
                    // Type.member=value: a component's serialized field or property (array and list items
                    // split by ';'); Type.list.N.member=value: a member of a list's item N.
                    int dot = key.IndexOf('.');
                    if (dot < 0) throw new FormatException("unknown placeholder setting " + setting);
                    object target = go.GetComponent(FindType(key.Substring(0, dot), go.name, 0));
                    string[] names = key.Substring(dot + 1).Split('.');
                    for (int i = 0; i < names.Length - 1; i++) target = Member(target, names[i], null, go);
                    Member(target, names[names.Length - 1], value, go);
                    break;
            }
        }

        // Without a value, gets the member (made when it is missing); with one, sets it.
        static object Member(object target, string name, string value, GameObject go)
        {
            if (target is IList list)
            {
                int i = int.Parse(name);
                while (list.Count <= i) list.Add(Activator.CreateInstance(list.GetType().GetGenericArguments()[0]));
                return list[i];
            }
            FieldInfo f = target.GetType().GetField(name);
            PropertyInfo p = f == null ? target.GetType().GetProperty(name) : null;
            Type t = f != null ? f.FieldType : p.PropertyType;
            object v = value != null ? FieldValue(t, value, go) : (f != null ? f.GetValue(target) : p.GetValue(target)) ?? Activator.CreateInstance(t);
            if (f != null) f.SetValue(target, v);
            else p.SetValue(target, v);
            return v;
        }

        // A GameObject or component is given by its node's path from this node (empty: this node, "..":
        // the parent); another asset, such as a Sprite, by the name of a blank one made for it.
        static object FieldValue(Type t, string value, GameObject go)
        {
            if (t == typeof(GameObject)) return Node(go, value).gameObject;
            if (typeof(Component).IsAssignableFrom(t)) return Node(go, value).GetComponent(t);
            if (typeof(UnityEngine.Object).IsAssignableFrom(t))
            {
                var plain = (UnityEngine.Object)UnityEngine.Object.New(t);
                plain.name = value;
                return plain;
            }
            if (t.IsArray || typeof(IList).IsAssignableFrom(t))
            {
                string[] items = value.Split(';');
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                Array a = Array.CreateInstance(item, items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(FieldValue(item, items[i], go), i);
                return t.IsArray ? a : Activator.CreateInstance(t, a);
            }
            if (t != typeof(Vector3) && t != typeof(Vector2)) return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            float[] v = Floats(value.Split(','));
            return t == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v[2]);
        }

        // Up to three numbers; the missing ones are 0.
        static float[] Floats(string[] parts)
        {
            float[] v = new float[3];
            for (int i = 0; i < parts.Length && i < 3; i++) float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]);
            return v;
        }

        static Transform Node(GameObject go, string path)
        {
            Transform t = go.transform;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
                t = part == ".." ? t.parent : t.Find(part);
            return t;
        }

        // By simple name in every loaded assembly; the game's and the plug-ins' are loaded first.
        static Type FindType(string name, string fileName, int line)
        {
            Type found;
            if (types.TryGetValue(name, out found)) return found;
            foreach (string assembly in new[] { "Game", "Plugins" })
                try { Assembly.Load(assembly); } catch (Exception) { }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { all = e.Types; }
                foreach (Type t in all)
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(UnityEngine.Object).IsAssignableFrom(t))
                        return types[name] = t;
            }
            throw new FormatException(fileName + " line " + (line + 1) + ": unknown type " + name);
        }
    }
}
