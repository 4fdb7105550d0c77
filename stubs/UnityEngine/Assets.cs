// Stand-in for the Unity engine (UnityEngine.Resources, AssetBundle): assets read from placeholder
// files, Assets/Resources/<path>.txt and bundles holding placeholder text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityStandIn;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, List<Object>> loaded = new Dictionary<string, List<Object>>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            List<Object> assets;
            if (!loaded.TryGetValue(path, out assets))
            {
                string file = Path.Combine(Host.AssetsPath, "Resources", path + ".txt");
                if (!File.Exists(file)) return null;
                loaded[path] = assets = Placeholders.Parse(File.ReadAllText(file), path);
            }
            foreach (Object o in assets)
                if (o != null && systemTypeInstance.IsInstanceOfType(o)) return o;
            return null;
        }

        /// <summary>
        /// Nothing is freed and the operation is done at once here, unlike Unity, which unloads
        /// unreferenced assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public class AssetBundle : Object
    {
        List<Object> assets;

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return new AssetBundle { assets = Placeholders.Parse(Encoding.UTF8.GetString(binary), "bundle") };
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            var all = new List<T>();
            foreach (Object o in assets)
                if (o is T t && t != null) all.Add(t);
            return all.ToArray();
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            // The request is done at once here, unlike Unity, whose asynchronous load finishes on
            // a later frame.
            var request = new AssetBundleRequest { isDone = true };
            foreach (T t in LoadAllAssets<T>())
                if (t.name == name) { request.asset = t; break; }
            return request;
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
        {
            return new AssetBundleRequest { allAssets = LoadAllAssets<T>(), isDone = true };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in assets) Host.DestroyNow(o);
            destroyed = true;
        }
    }
}
