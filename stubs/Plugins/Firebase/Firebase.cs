// Stands in for Firebase Remote Config and Firebase Analytics. Remote values come from a local JSON
// file (an object of key -> value; a nested object or array is handed on as its JSON text) named by
// FirebaseRemoteConfig.ConfigFile, by default "remote_config.json" in Engine.DataFolder. A fetch reads
// the file on a worker task and activates its values; no file means nothing is published. Analytics
// events print "[analytics] name".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        public bool HasValue;
        public string StringValue;

        public long LongValue
        {
            get { return long.Parse(StringValue, CultureInfo.InvariantCulture); }
        }

        public double DoubleValue
        {
            get { return double.Parse(StringValue, CultureInfo.InvariantCulture); }
        }
    }

    public static class FirebaseRemoteConfig
    {
        private static string configFile;
        private static Dictionary<string, string> activated = new Dictionary<string, string>();

        // Setting for the host and tests: the file a fetch reads.
        public static string ConfigFile
        {
            get { return configFile ?? Path.Combine(Engine.DataFolder, "remote_config.json"); }
            set { configFile = value; }
        }

        public static Task FetchAndActivateAsync()
        {
            string file = ConfigFile;
            return Task.Run(() =>
            {
                Dictionary<string, string> values = new Dictionary<string, string>();
                if (File.Exists(file))
                {
                    foreach (JProperty property in JObject.Parse(File.ReadAllText(file)).Properties())
                    {
                        JToken token = property.Value;
                        values[property.Name] = token.Type == JTokenType.String
                            ? (string)token
                            : token.Type == JTokenType.Object || token.Type == JTokenType.Array
                                ? token.ToString(Formatting.None)
                                : Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);
                    }
                }
                activated = values;
            });
        }

        public static ConfigValue GetValue(string key)
        {
            string value;
            bool found = activated.TryGetValue(key, out value);
            return new ConfigValue { HasValue = found, StringValue = value };
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Console.Error.WriteLine("[analytics] " + name);
        }
    }
}
