// Part of the engine stand-in: reads a view (a prefab kept as <path>.prefab.json) into a
// GameObject tree that is no scene object until it is instantiated.
// Format: { "name", "active", "tag", "layer", "components": [ { "type", "fields": {...} } ], "children": [...] }.
// A field value "@path/to/child:Type" refers to a component in the same view ("@path" to the
// GameObject, "@" the root); another string in a field of an Object type is loaded from Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static GameObject Load(string file)
        {
            JObject json = JObject.Parse(File.ReadAllText(file));
            List<KeyValuePair<Component, JObject>> pending = new List<KeyValuePair<Component, JObject>>();
            GameObject root = Build(json, null, pending);
            foreach (KeyValuePair<Component, JObject> p in pending)
            {
                foreach (JProperty field in p.Value.Properties())
                {
                    SetMember(p.Key, field.Name, field.Value, root);
                }
            }
            return root;
        }

        private static GameObject Build(JObject json, Transform parent, List<KeyValuePair<Component, JObject>> pending)
        {
            GameObject go = new GameObject((string)json["name"] ?? "GameObject", true);
            go.activeSelfState = (bool?)json["active"] ?? true;
            go.tag = (string)json["tag"] ?? go.tag;
            go.layer = (int?)json["layer"] ?? 0;
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (JObject c in (json["components"] as JArray ?? new JArray()).Cast<JObject>())
            {
                string typeName = (string)c["type"];
                Type type = TypeFinder.Find(typeName);
                if (type == null)
                {
                    throw new InvalidOperationException("View " + go.name + ": no component type " + typeName);
                }
                Component component = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
                JObject fields = c["fields"] as JObject;
                if (fields != null)
                {
                    pending.Add(new KeyValuePair<Component, JObject>(component, fields));
                }
            }
            foreach (JObject child in (json["children"] as JArray ?? new JArray()).Cast<JObject>())
            {
                Build(child, go.transform, pending);
            }
            return go;
        }

        private static void SetMember(object target, string name, JToken value, GameObject root)
        {
            // Any field, public or private, and any writable property can be set here, unlike
            // Unity's serializer, which fills only public or SerializeField fields and never
            // properties.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Flags | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType, root));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, Flags | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, root));
                    return;
                }
            }
            throw new InvalidOperationException("View: " + target.GetType().Name + " has no field " + name);
        }

        private static object Convert(JToken value, Type type, GameObject root)
        {
            if (value == null || value.Type == JTokenType.Null)
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                string s = (string)value;
                return s.StartsWith("@") ? Reference(s, type, root) : Resources.Load(s, type);
            }
            if (type.IsEnum)
            {
                return value.Type == JTokenType.String ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, (int)value);
            }
            if (type.IsArray)
            {
                JArray items = (JArray)value;
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(Convert(items[i], type.GetElementType(), root), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JToken item in (JArray)value)
                {
                    list.Add(Convert(item, type.GetGenericArguments()[0], root));
                }
                return list;
            }
            if (value is JArray && type.IsValueType)
            {
                // Vectors, colours, rects: the numbers in the order of the type's constructor.
                float[] numbers = value.Select(v => (float)v).ToArray();
                ConstructorInfo ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == numbers.Length && c.GetParameters().All(p => p.ParameterType == typeof(float)));
                return ctor.Invoke(numbers.Cast<object>().ToArray());
            }
            if (value is JObject && !type.IsPrimitive && type != typeof(string))
            {
                object instance = Activator.CreateInstance(type, true);
                foreach (JProperty p in ((JObject)value).Properties())
                {
                    SetMember(instance, p.Name, p.Value, root);
                }
                return instance;
            }
            return value.ToObject(type);
        }

        private static object Reference(string reference, Type type, GameObject root)
        {
            string[] parts = reference.Substring(1).Split(':');
            Transform t = parts[0].Length == 0 ? root.transform : root.transform.Find(parts[0]);
            if (t == null)
            {
                throw new InvalidOperationException("View " + root.name + ": no child " + parts[0]);
            }
            if (type == typeof(GameObject))
            {
                return t.gameObject;
            }
            Type wanted = parts.Length > 1 ? TypeFinder.Find(parts[1]) : type;
            return t.gameObject.GetComponent(wanted);
        }
    }
}
