// Stand-in for Unity's JSON serialization (Unity is not here): Resources.Load of JSON ScriptableObjects and
// JsonUtility, both handing on to Newtonsoft.Json with Unity's field rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>A registered prefab, or a ScriptableObject read from &lt;Engine.ResourcesFolder&gt;/&lt;path&gt;.json
        /// (the same shared instance on every call); null when there is none.</summary>
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject)) return Engine.prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
            if (cache.TryGetValue(path, out Object loaded)) return type.IsInstanceOfType(loaded) ? loaded : null;
            string file = Path.Combine(Engine.ResourcesFolder, path + ".json");
            if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            var asset = (Object)JsonConvert.DeserializeObject(File.ReadAllText(file), type, UnityJson.Settings);
            asset.name = Path.GetFileName(path);
            cache[path] = asset;
            return asset;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, UnityJson.Settings);
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json, UnityJson.Settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, UnityJson.Settings);
    }

    // Unity's rules: public and [SerializeField] fields, no properties. A UnityEngine.Object is written as its
    // resource path or name. Read from a string, it is the prefab or resource of that path, else a placeholder
    // of that name; read from a JSON object, it is made in place (with an optional "name").
    internal class UnityJson : DefaultContractResolver
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityJson(),
            Converters = { new ObjectByName() },
        };

        protected override List<MemberInfo> GetSerializableMembers(Type type) =>
            Serialized.AllFields(type, typeof(Object)).Where(Serialized.IsSerializedField)
                .GroupBy(f => f.DeclaringType).Reverse().SelectMany(g => g).Cast<MemberInfo>().ToList();

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            p.Readable = p.Writable = true;
            return p;
        }

        protected override JsonObjectContract CreateObjectContract(Type type)
        {
            JsonObjectContract contract = base.CreateObjectContract(type);
            if (typeof(Object).IsAssignableFrom(type) && contract.Properties.GetClosestMatchProperty("name") == null)
            {
                contract.Properties.Add(new JsonProperty
                {
                    PropertyName = "name", PropertyType = typeof(string), DeclaringType = type, Readable = false, Writable = true,
                    ValueProvider = new NameProvider(),
                });
            }
            contract.DefaultCreator = () => Activator.CreateInstance(type, true);
            return contract;
        }

        private class NameProvider : IValueProvider
        {
            public void SetValue(object target, object value) => ((Object)target).name = (string)value;
            public object GetValue(object target) => ((Object)target).name;
        }

        private class ObjectByName : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);

            // The object being written is written in full; the objects it refers to, by name.
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                if (writer.Path != "")
                {
                    writer.WriteValue(Resources.cache.FirstOrDefault(c => c.Value == (Object)value).Key ?? ((Object)value).name);
                    return;
                }
                writer.WriteStartObject();
                foreach (JsonProperty p in ((JsonObjectContract)serializer.ContractResolver.ResolveContract(value.GetType())).Properties.Where(p => p.Readable))
                {
                    writer.WritePropertyName(p.PropertyName);
                    serializer.Serialize(writer, p.ValueProvider.GetValue(value));
                }
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type type, object existing, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType == JsonToken.String) return Named(type, (string)reader.Value) ?? Blank(type, (string)reader.Value);
                object made = Blank(type, type.Name);
                serializer.Populate(reader, made);
                return made;
            }

            // The registered prefab or the resource that a name stands for.
            private static Object Named(Type type, string name) =>
                Engine.prefabs.TryGetValue(name, out GameObject prefab) && type == typeof(GameObject) ? prefab
                : typeof(ScriptableObject).IsAssignableFrom(type) ? Resources.Load(name, type) : null;

            // A blank object of that name (game objects and components as prefabs, never alive).
            private static Object Blank(Type type, string name)
            {
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    using (Engine.BuildingAssets())
                    {
                        var go = new GameObject(name);
                        return type == typeof(GameObject) ? go : go.AddComponent(type);
                    }
                }
                var placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = name;
                return placeholder;
            }
        }
    }
}
