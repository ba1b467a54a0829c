// Stand-in for Unity's PlayerPrefs: kept in memory for the process.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;

        /// <summary>
        /// Save does nothing here, and values last only for the process; Unity writes them to disk.
        /// </summary>
        public static void Save()
        {
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }
}
