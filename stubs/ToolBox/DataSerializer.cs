// Stand-in for the ToolBox.Serialization package's DataSerializer: one key/value store per save profile
// (ChangeProfile) plus one global store (the "...2" members). Each store is a JSON file in
// Application.persistentDataPath (profile{n}.json, global.json), read at first use and rewritten on every
// Save/Delete, so saved values survive a restart. Values are kept as JSON tokens and converted on Load<T>.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ToolBox.Serialization
{
    public static class DataSerializer
    {
        private sealed class Store
        {
            public readonly string file;
            public readonly Dictionary<string, JToken> values;

            public Store(string file)
            {
                this.file = file;
                values = new Dictionary<string, JToken>();
                if (File.Exists(file))
                {
                    using var reader = new JsonTextReader(new StringReader(File.ReadAllText(file)))
                    {
                        DateParseHandling = DateParseHandling.None,
                        FloatParseHandling = FloatParseHandling.Double,
                    };
                    var root = JObject.Load(reader);
                    foreach (var pair in root) values[pair.Key] = pair.Value;
                }
            }

            public void Write()
            {
                var root = new JObject();
                foreach (var pair in values) root[pair.Key] = pair.Value;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                var temp = file + ".tmp";
                File.WriteAllText(temp, root.ToString(Formatting.Indented));
                File.Move(temp, file, true);
            }
        }

        private static int _profile;
        private static Store _profileStore, _globalStore;

        static DataSerializer()
        {
            UnityHost.onReset += () =>
            {
                _profile = 0;
                _profileStore = null;
                _globalStore = null;
            };
        }

        private static Store ProfileStore => _profileStore ??= new Store(Path.Combine(Application.persistentDataPath, $"profile{_profile}.json"));
        private static Store GlobalStore => _globalStore ??= new Store(Path.Combine(Application.persistentDataPath, "global.json"));

        public static void ChangeProfile(int profileIndex)
        {
            if (profileIndex == _profile && _profileStore != null) return;
            _profile = profileIndex;
            _profileStore = null;
        }

        // ---- profile store ----
        public static void Save<T>(string key, T value) => Put(ProfileStore, key, value);
        public static T Load<T>(string key) => Get(ProfileStore, key, default(T));
        public static T Load<T>(string key, T defaultValue) => Get(ProfileStore, key, defaultValue);
        public static bool HasKey(string key) => ProfileStore.values.ContainsKey(key);
        public static void DeleteAll() => Clear(ProfileStore);

        // ---- global store ----
        public static void Save2<T>(string key, T value) => Put(GlobalStore, key, value);
        public static T Load2<T>(string key, T defaultValue) => Get(GlobalStore, key, defaultValue);
        public static bool HasKey2(string key) => GlobalStore.values.ContainsKey(key);
        public static void DeleteKey2(string key) => Remove(GlobalStore, key);
        public static void DeleteAll2() => Clear(GlobalStore);

        private static void Put<T>(Store store, string key, T value)
        {
            store.values[key] = SaveJson.ToToken(value, typeof(T));
            store.Write();
        }

        private static T Get<T>(Store store, string key, T defaultValue)
        {
            return TryGet(store, key, out T value) ? value : defaultValue;
        }

        private static bool TryGet<T>(Store store, string key, out T value)
        {
            if (store.values.TryGetValue(key, out var token))
            {
                value = token.Type == JTokenType.Null ? default : token.ToObject<T>(SaveJson.Serializer);
                return true;
            }
            value = default;
            return false;
        }

        private static void Remove(Store store, string key)
        {
            if (store.values.Remove(key)) store.Write();
        }

        private static void Clear(Store store)
        {
            store.values.Clear();
            if (File.Exists(store.file)) File.Delete(store.file);
        }
    }
}
