using UnityEngine;
using Newtonsoft.Json;

namespace Data
{
    /// <summary>
    /// A record is kept as JSON in PlayerPrefs under its object's key. A key never saved gives a
    /// fresh record with its defaults.
    /// </summary>
    static class Records
    {
        public static R Load<R>(string key) where R : new()
        {
            if (!PlayerPrefs.HasKey(key))
                return new R();
            return JsonConvert.DeserializeObject<R>(PlayerPrefs.GetString(key));
        }

        public static void Save(string key, object record)
        {
            PlayerPrefs.SetString(key, JsonConvert.SerializeObject(record));
        }
    }
}
