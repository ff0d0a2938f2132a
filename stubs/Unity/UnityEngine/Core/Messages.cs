// Stand-in for the Unity engine's message dispatch: methods like Awake or Update called by name (plain replacement; see README).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Declared =
            BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // (type, name) -> the parameterless method, or null when the type has none.
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        // The most-derived method with this name and at most maxParams parameters; private and base-class
        // methods count.
        internal static MethodInfo Find(Type type, string name, int maxParams)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name && m.GetParameters().Length <= maxParams)
                        return m;
                }
            }
            return null;
        }

        private static MethodInfo FindCached(Type type, string name)
        {
            MethodInfo method;
            if (!cache.TryGetValue((type, name), out method))
            {
                method = Find(type, name, 0);
                cache[(type, name)] = method;
            }
            return method;
        }

        internal static bool Has(Component c, string name)
        {
            return FindCached(c.GetType(), name) != null;
        }

        // Calls a parameterless message if the component declares it. An exception is logged, as Unity does,
        // and does not reach the caller.
        internal static void Call(Component c, string name)
        {
            MethodInfo method = FindCached(c.GetType(), name);
            if (method != null)
                Invoke(c, method, null);
        }

        // SendMessage: the method may take no parameter or one that fits the value. Returns false when the
        // component has no such method.
        internal static bool Send(Component c, string name, object value)
        {
            for (Type t = c.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        Invoke(c, m, null);
                        return true;
                    }
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        Invoke(c, m, new object[] { value });
                        return true;
                    }
                }
            }
            return false;
        }

        // Host.Broadcast: methods with exactly these arguments.
        internal static void Broadcast(Component c, string name, object[] args)
        {
            for (Type t = c.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name && m.GetParameters().Length == args.Length)
                    {
                        Invoke(c, m, args.Length == 0 ? null : args);
                        return;
                    }
                }
            }
        }

        private static void Invoke(Component c, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogError("Exception in " + c.GetType().Name + "." + method.Name + " on '" + c.name + "': " + e);
            }
        }
    }
}
