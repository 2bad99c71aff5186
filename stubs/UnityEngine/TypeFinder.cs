// Part of the engine stand-in: finds a script type by its class name, as AddComponent(string)
// and the view loader need.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal static class TypeFinder
    {
        private static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();
        private static bool loadedAll;

        internal static Type Find(string name)
        {
            Type found;
            if (cache.TryGetValue(name, out found))
            {
                return found;
            }
            found = Search(name);
            if (found == null && !loadedAll)
            {
                loadedAll = true;
                foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    try
                    {
                        Assembly.LoadFrom(dll);
                    }
                    catch (Exception)
                    {
                    }
                }
                found = Search(name);
            }
            if (found != null)
            {
                cache[name] = found;
            }
            return found;
        }

        private static Type Search(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
                if (t != null)
                {
                    return t;
                }
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name && typeof(Object).IsAssignableFrom(t))
                    {
                        return t;
                    }
                }
            }
            return null;
        }
    }
}
