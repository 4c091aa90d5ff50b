using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A keyed table of saved items (each a JSON string) kept in PlayerPrefs under the path that the
/// subclass sets. It is loaded when made; nothing is written until Save.
/// </summary>
public abstract class PersistentDataStorage
{
    protected string path;

    public Dictionary<string, string> Data { get; private set; }

    protected PersistentDataStorage()
    {
        SetPath();
        string json = PlayerPrefs.GetString(path, "");
        Data = json.Length > 0
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(json)
            : new Dictionary<string, string>();
    }

    protected abstract void SetPath();

    /// <summary>
    /// Null for a key that has no saved item.
    /// </summary>
    public string this[string key]
    {
        get
        {
            string value;
            return Data.TryGetValue(key, out value) ? value : null;
        }
        set
        {
            Data[key] = value;
        }
    }

    public void Save()
    {
        PlayerPrefs.SetString(path, JsonConvert.SerializeObject(Data));
        PlayerPrefs.Save();
    }
}
