using UnityEngine;
using Newtonsoft.Json;

namespace Data
{
    /// <summary>
    /// A record is kept as JSON in PlayerPrefs under its object's key. A key never saved gives a
    /// fresh record with its defaults.
    /// </summary>
    public abstract class Recorded<R> where R : new()
    {
        public string key;

        R rec;
        public R record
        {
            get
            {
                if (rec == null)
                    rec = PlayerPrefs.HasKey(key) ? JsonConvert.DeserializeObject<R>(PlayerPrefs.GetString(key)) : new R();
                return rec;
            }
        }

        public void SaveContext()
        {
            PlayerPrefs.SetString(key, JsonConvert.SerializeObject(record));
        }
    }
}
