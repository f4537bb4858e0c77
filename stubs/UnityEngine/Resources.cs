// Stand-in for Unity's UnityEngine.Resources and TextAsset: Load reads Assets/Resources/<path>.* —
// any file as a TextAsset, a .json file as a ScriptableObject of the asked type (JsonUtility rules);
// a path loads to the same object each time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string _text;
        byte[] _bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { _text = text ?? ""; }

        internal static TextAsset FromBytes(string name, byte[] bytes) => new TextAsset { _bytes = bytes, _text = null, name = name };

        public string text => _text ??= Encoding.UTF8.GetString(_bytes ?? Array.Empty<byte>());
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
        internal static readonly List<Func<string, Type, Object>> s_loaders = new List<Func<string, Type, Object>>();

        internal static void ResetCache()
        {
            s_cache.Clear();
            s_registered.Clear();
        }

        static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        static string Root => Path.Combine(UnityHost.assetsPath, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            var type = systemTypeInstance ?? typeof(Object);
            if (s_registered.TryGetValue(path, out var reg) && reg && type.IsInstanceOfType(reg)) return reg;
            if (s_cache.TryGetValue((path, type), out var cached) && cached) return cached;
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir, name + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).ToList();
            foreach (var file in files)
            {
                var asset = LoadFile(file, type);
                if (asset == null) continue;
                asset.name = name;
                s_cache[(path, type)] = asset;
                return asset;
            }
            return null;
        }

        static Object LoadFile(string file, Type type)
        {
            foreach (var loader in s_loaders)
            {
                var o = loader(file, type);
                if (o != null && type.IsInstanceOfType(o)) return o;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
                return file.EndsWith(".json", StringComparison.OrdinalIgnoreCase)
                    ? UnityHost.CreateAsset(type, File.ReadAllText(file)) : null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
                return TextAsset.FromBytes(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
            return null;
        }

        /// <summary>
        /// Only GameObjects from EngineLoop.AllObjects and their live components are returned, so
        /// assets made by Load (TextAssets, ScriptableObjects) never appear here, unlike Unity,
        /// whose FindObjectsOfTypeAll also returns loaded assets.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in EngineLoop.AllObjects())
            {
                if (go is T g) list.Add(g);
                list.AddRange(go._components.Where(c => !c._destroyed).OfType<T>());
            }
            return list.ToArray();
        }
    }
}
