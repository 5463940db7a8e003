// Part of the engine stand-in: finds and calls the engine messages (Awake, Update, SendMessage targets...)
// of a MonoBehaviour by name, private ones and those of base classes too, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        // The method of that name taking at most maxParameters (the fewest wins), searched from the most derived class.
        internal static MethodInfo Find(Type type, string name) => Find(type, name, 1);

        internal static MethodInfo Find(Type type, string name, int maxParameters)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue((type, name, maxParameters), out MethodInfo found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > maxParameters) continue;
                        if (found == null || m.GetParameters().Length < found.GetParameters().Length) found = m;
                    }
                    if (found != null) break;
                }
                s_Cache[(type, name, maxParameters)] = found;
                return found;
            }
        }

        // An engine message without argument (Awake, Start, Update, OnDestroy...).
        internal static void SendEvent(MonoBehaviour target, string name)
        {
            MethodInfo method = Find(target.GetType(), name, 0);
            if (method != null) Call(target, method, null);
        }

        // Calls the message if the behaviour has it; true if it had it.
        internal static bool Send(MonoBehaviour target, string name, object value)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null) return false;
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            Call(target, method, args);
            return true;
        }

        internal static object Call(MonoBehaviour target, MethodInfo method, object[] args)
        {
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine && target.gameObject != null && target.gameObject.activeInHierarchy)
                    target.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
