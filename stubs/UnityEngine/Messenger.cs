// Part of the engine stand-in: calls script methods by name, as Unity's messages and
// SendMessage do (public or private, with the argument or without one; an IEnumerator
// receiver is started as a coroutine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messenger
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        private static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (cache.TryGetValue((type, name), out found))
            {
                return found;
            }
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        list.Add(m);
                    }
                }
                if (list.Count > 0)
                {
                    break;
                }
            }
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }

        private static MethodInfo Pick(MethodInfo[] methods, object value)
        {
            MethodInfo withoutParameter = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    withoutParameter = m;
                }
                else if (value == null ? !ps[0].ParameterType.IsValueType || ps[0].IsOptional : ps[0].ParameterType.IsInstanceOfType(value))
                {
                    return m;
                }
            }
            if (withoutParameter != null)
            {
                return withoutParameter;
            }
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters()[0].ParameterType.IsValueType && value == null)
                {
                    return m;
                }
            }
            return null;
        }

        internal static bool HasMethod(MonoBehaviour target, string name)
        {
            return Methods(target.GetType(), name).Length > 0;
        }

        /// <summary>Calls the named method; true when the behaviour has one.</summary>
        internal static bool Call(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Pick(Methods(target.GetType(), name), value);
            if (m == null)
            {
                return false;
            }
            object result = Invoke(target, m, value);
            IEnumerator routine = result as IEnumerator;
            if (routine != null)
            {
                EngineLoop.StartCoroutine(target, routine, name);
            }
            return true;
        }

        internal static IEnumerator CallForRoutine(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Pick(Methods(target.GetType(), name), value);
            return m == null ? null : Invoke(target, m, value) as IEnumerator;
        }

        private static object Invoke(MonoBehaviour target, MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { value ?? (ps[0].IsOptional ? ps[0].DefaultValue : Default(ps[0].ParameterType)) };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                EngineLoop.ReportException(e.InnerException ?? e);
                return null;
            }
        }

        private static object Default(Type t)
        {
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        /// <summary>SendMessage: every MonoBehaviour on the object that has the method gets it.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb && Call(mb, name, value))
                {
                    received = true;
                }
            }
            return received;
        }
    }
}
