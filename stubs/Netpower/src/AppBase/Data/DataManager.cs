// Stand-in for the maker's data service (Netpower.AppBase.Data): LocalStore keeps its values as a
// JSON object in %AppData%\Netpower\LocalStore.json, written on every change.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Netpower.AppBase.Data
{
    public class DataManager
    {
        public LocalStore LocalStore { get; } = new LocalStore();
    }

    public class LocalStore
    {
        private readonly string file = StandInFiles.PathOf("LocalStore.json");

        private JObject Load() => File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();

        public bool Has(string key)
        {
            lock (this) return Load().ContainsKey(key);
        }

        public T Get<T>(string key)
        {
            lock (this)
            {
                var value = Load()[key];
                return value == null ? default(T) : value.ToObject<T>();
            }
        }

        public void Set<T>(string key, T value)
        {
            lock (this)
            {
                var store = Load();
                store[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                File.WriteAllText(file, store.ToString(Formatting.Indented));
            }
        }

        public bool TrySet<T>(string key, T value)
        {
            try
            {
                Set(key, value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>已有值时读出；没有时用 create 生成并保存</summary>
        public bool TryGetOrCreate<T>(string key, Func<T> create, out T value)
        {
            try
            {
                lock (this)
                {
                    if (Has(key))
                    {
                        value = Get<T>(key);
                        return true;
                    }
                    value = create();
                    Set(key, value);
                    return true;
                }
            }
            catch (Exception)
            {
                value = default(T);
                return false;
            }
        }

        public override string ToString()
        {
            lock (this) return Load().ToString(Formatting.Indented);
        }
    }
}
