// Part of the engine stand-in: Object.Instantiate. A GameObject tree is copied deeply with its
// components' serializable fields; references inside the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original)
        {
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go == null && component == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = go ?? component.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            foreach (KeyValuePair<object, object> pair in map)
            {
                Transform from = pair.Key as Transform;
                if (from != null)
                {
                    Transform to = (Transform)pair.Value;
                    to.localPosition = from.localPosition;
                    to.localRotation = from.localRotation;
                    to.localScale = from.localScale;
                }
            }
            foreach (Transform t in GameObject.AllInTree(root.transform))
            {
                EngineLoop.Register(t.gameObject);
            }
            EngineLoop.RefreshTree(root);
            return go != null ? (Object)root : (Object)map[component];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, true);
            copy.activeSelfState = source.activeSelfState;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || !c)
                {
                    continue;
                }
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.owner = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            copy.isAsset = false;
            return copy;
        }

        /// <summary>
        /// As Unity's serializer does for a new script: a serialized array, list or string field
        /// left null becomes empty.
        /// </summary>
        internal static void FillSerializedDefaults(Component c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null)
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    if (ft.IsArray && ft.GetArrayRank() == 1)
                    {
                        f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(c, Activator.CreateInstance(ft));
                    }
                    else if (ft == typeof(string))
                    {
                        f.SetValue(c, "");
                    }
                }
            }
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    // Unlike Unity's Instantiate, this also copies private fields that lack
                    // SerializeField; in Unity those fields keep what the new script's own field
                    // initializers give them.
                    if (f.IsNotSerialized || f.IsInitOnly || f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(MonoBehaviour))
                    {
                        continue;
                    }
                    object value;
                    if (TryCopy(f.GetValue(from), f.FieldType, map, out value))
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        /// <summary>Copies a value as Unity serializes it; false for what Unity does not keep.</summary>
        private static bool TryCopy(object value, Type type, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            if (value == null)
            {
                return !typeof(Delegate).IsAssignableFrom(type);
            }
            if (value is Object)
            {
                object mapped;
                if (map.TryGetValue(value, out mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || value is decimal)
            {
                return true;
            }
            if (vt.IsArray && vt.GetArrayRank() == 1)
            {
                Array source = (Array)value;
                Array array = Array.CreateInstance(vt.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object item;
                    if (!TryCopy(source.GetValue(i), vt.GetElementType(), map, out item))
                    {
                        return false;
                    }
                    array.SetValue(item, i);
                }
                copy = array;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(vt);
                foreach (object element in (IList)value)
                {
                    object item;
                    if (!TryCopy(element, vt.GetGenericArguments()[0], map, out item))
                    {
                        return false;
                    }
                    list.Add(item);
                }
                copy = list;
                return true;
            }
            if (vt.IsValueType)
            {
                return true;
            }
            if (vt.IsArray)
            {
                return false;
            }
            if (vt.IsSerializable && !typeof(Delegate).IsAssignableFrom(vt) && !(value is IDictionary))
            {
                object made = RuntimeHelpers.GetUninitializedObject(vt);
                CopyFields(value, made, map);
                copy = made;
                return true;
            }
            return false;
        }
    }
}
