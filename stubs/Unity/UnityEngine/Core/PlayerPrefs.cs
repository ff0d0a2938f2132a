// Stand-in for the Unity engine's PlayerPrefs: an in-memory store for the process, safe to use from any thread (plain replacement; see README).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Nothing here is written to disk, so values are lost when the process ends, unlike Unity,
    /// which keeps them between runs.
    /// </summary>
    public static class PlayerPrefs
    {
        // One value per key; a getter of another type than the stored one returns its default, as in Unity.
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private static T Get<T>(string key, T defaultValue)
        {
            lock (values)
            {
                object value;
                if (values.TryGetValue(key, out value) && value is T)
                    return (T)value;
                return defaultValue;
            }
        }

        private static void Set(string key, object value)
        {
            lock (values)
            {
                values[key] = value;
            }
        }

        public static string GetString(string key)
        {
            return Get(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static int GetInt(string key)
        {
            return Get(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static float GetFloat(string key)
        {
            return Get(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            lock (values)
            {
                return values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (values)
            {
                values.Remove(key);
            }
        }

        public static void DeleteAll()
        {
            lock (values)
            {
                values.Clear();
            }
        }
    }
}
