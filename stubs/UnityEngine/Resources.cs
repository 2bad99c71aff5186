// Stand-in for Unity's Resources: loads TextAssets, views (prefabs kept as .prefab.json) and
// blank art placeholders from the Resources/ folder beside the program; null when nothing is there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] textEndings = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };
        private static readonly string[] imageEndings = { ".png", ".jpg", ".jpeg" };
        private static readonly string[] audioEndings = { ".wav", ".ogg", ".mp3" };
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = LoadAsset(path);
            if (asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                return ((GameObject)asset).GetComponent(systemTypeInstance);
            }
            return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded before this returns, unlike Unity, which loads it in the
            // background; only the request carries the next frame number.
            return new ResourceRequest { loaded = Load(path, type), doneFrame = Time.frameCount + 1 };
        }

        /// <summary>An editor-only call: the player finds nothing.</summary>
        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unloads nothing and leaves the cache as it is, unlike Unity, which frees assets no
            // longer referenced.
            return new AsyncOperation { doneFrame = Time.frameCount + 1 };
        }

        internal static void ClearCache()
        {
            cache.Clear();
        }

        private static Object LoadAsset(string path)
        {
            Object asset;
            if (cache.TryGetValue(path, out asset) && asset)
            {
                return asset;
            }
            string basePath = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(basePath);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string view = basePath + ".prefab.json";
            if (File.Exists(view))
            {
                asset = ViewLoader.Load(view);
            }
            else
            {
                string file = Directory.GetFiles(dir, Path.GetFileName(basePath) + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(basePath));
                if (file == null)
                {
                    return null;
                }
                string ending = Path.GetExtension(file).ToLowerInvariant();
                if (textEndings.Contains(ending))
                {
                    asset = new TextAsset { data = File.ReadAllBytes(file) };
                }
                else if (imageEndings.Contains(ending))
                {
                    // Images give a blank 1 by 1 texture and sounds an empty clip, with none of
                    // the file's content, unlike Unity, which loads the real pixels and samples.
                    asset = new Texture2D(1, 1);
                }
                else if (audioEndings.Contains(ending))
                {
                    asset = new AudioClip();
                }
                else
                {
                    return null;
                }
            }
            asset.name = Path.GetFileName(basePath);
            cache[path] = asset;
            return asset;
        }
    }
}
