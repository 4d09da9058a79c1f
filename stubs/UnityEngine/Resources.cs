// A stand-in for the Unity engine: Resources.Load reads data assets from JSON files beside the program
// and returns the prefabs the host registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, ScriptableObject> cache = new Dictionary<string, ScriptableObject>();

        /// <summary>A ScriptableObject from Resources/&lt;path&gt;.json (the same object each time), else the prefab
        /// registered under path, else null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Any type other than a ScriptableObject is looked up only among the host's registered
            // prefabs. Unity would load any asset type at the path.
            if (!typeof(ScriptableObject).IsAssignableFrom(typeof(T))) return Host.Prefab(path) as T;
            if (!cache.TryGetValue(path, out var asset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file)) return null;
                asset = (ScriptableObject)Activator.CreateInstance(typeof(T));
                asset.name = Path.GetFileName(path);
                using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                    foreach (var p in doc.RootElement.EnumerateObject())
                    {
                        var f = Field(typeof(T), p.Name);
                        if (f != null) f.SetValue(asset, Read(p.Value, f.FieldType));
                    }
                Host.Defaults(asset);
                cache[path] = asset;
            }
            return asset as T;
        }

        static FieldInfo Field(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) return f;
            }
            return null;
        }

        /// <summary>int, float, bool, string, enums by name, lists and arrays of them, a GameObject by prefab name.</summary>
        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt32());
            if (t == typeof(int)) return e.GetInt32();
            if (t == typeof(float)) return e.GetSingle();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(GameObject)) return Host.Prefab(e.GetString());
            if (t.IsArray)
            {
                var items = e.EnumerateArray().ToList();
                var a = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(Read(items[i], t.GetElementType()), i);
                return a;
            }
            var list = (IList)Activator.CreateInstance(t);
            foreach (var x in e.EnumerateArray()) list.Add(Read(x, t.GetGenericArguments()[0]));
            return list;
        }
    }
}
