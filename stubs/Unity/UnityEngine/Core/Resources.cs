// Stand-in for the Unity engine's Resources: assets the host placed at a path (plain replacement; see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        // Path (as the scripts write it, case ignored) -> the assets placed there, in order.
        internal static readonly Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>(StringComparer.OrdinalIgnoreCase);

        // The first asset at the path, or null.
        public static Object Load(string path)
        {
            Object[] found;
            if (assets.TryGetValue(path, out found) && found.Length > 0)
                return found[0];
            return null;
        }

        // The first asset of type T at the path, or null.
        public static T Load<T>(string path) where T : Object
        {
            Object[] found;
            if (assets.TryGetValue(path, out found))
            {
                foreach (Object asset in found)
                {
                    T t = asset as T;
                    if ((object)t != null)
                        return t;
                }
            }
            return null;
        }

        // All assets of type T at the path, in the order they were placed.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            Object[] found;
            if (assets.TryGetValue(path, out found))
            {
                foreach (Object asset in found)
                {
                    T t = asset as T;
                    if ((object)t != null)
                        list.Add(t);
                }
            }
            return list.ToArray();
        }
    }
}
