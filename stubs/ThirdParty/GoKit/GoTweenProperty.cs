// Working replacement of GoKit's tween properties, written for this project.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One value a tween moves, kept as a Vector3: a transform's local position or local Euler
/// angles, or a float field or property found by name (in x).
/// </summary>
internal sealed class GoTweenProperty
{
    private const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    private readonly string floatName;
    private readonly bool eulerAngles;
    private readonly Vector3 endValue;
    private readonly bool relative;

    private GoTweenProperty(string floatName, bool eulerAngles, Vector3 endValue, bool relative)
    {
        this.floatName = floatName;
        this.eulerAngles = eulerAngles;
        this.endValue = endValue;
        this.relative = relative;
    }

    internal static GoTweenProperty LocalPosition(Vector3 endValue, bool relative)
    {
        return new GoTweenProperty(null, false, endValue, relative);
    }

    internal static GoTweenProperty LocalEulerAngles(Vector3 endValue, bool relative)
    {
        return new GoTweenProperty(null, true, endValue, relative);
    }

    internal static GoTweenProperty Float(string propertyName, float endValue, bool relative)
    {
        return new GoTweenProperty(propertyName, false, new Vector3(endValue, 0f, 0f), relative);
    }

    /// <summary>The value the tween ends on when it starts from <paramref name="start"/>.</summary>
    internal Vector3 EndFrom(Vector3 start)
    {
        return relative ? start + endValue : endValue;
    }

    internal Vector3 Read(object target)
    {
        if (floatName != null)
        {
            MemberInfo member = FindMember(target, floatName);
            object value = member is PropertyInfo ? ((PropertyInfo)member).GetValue(target) : ((FieldInfo)member).GetValue(target);
            return new Vector3(Convert.ToSingle(value), 0f, 0f);
        }
        Transform transform = TransformOf(target);
        return eulerAngles ? transform.localEulerAngles : transform.localPosition;
    }

    internal void Write(object target, Vector3 value)
    {
        if (floatName != null)
        {
            MemberInfo member = FindMember(target, floatName);
            if (member is PropertyInfo)
            {
                PropertyInfo property = (PropertyInfo)member;
                property.SetValue(target, Convert.ChangeType(value.x, property.PropertyType));
            }
            else
            {
                FieldInfo field = (FieldInfo)member;
                field.SetValue(target, Convert.ChangeType(value.x, field.FieldType));
            }
            return;
        }
        Transform transform = TransformOf(target);
        if (eulerAngles)
        {
            transform.localEulerAngles = value;
        }
        else
        {
            transform.localPosition = value;
        }
    }

    private static MemberInfo FindMember(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            PropertyInfo property = t.GetProperty(name, MemberFlags);
            if (property != null && property.CanRead && property.CanWrite)
            {
                return property;
            }
            FieldInfo field = t.GetField(name, MemberFlags);
            if (field != null)
            {
                return field;
            }
        }
        throw new ArgumentException("GoKit: " + target.GetType().Name + " has no field or property named " + name);
    }

    private static Transform TransformOf(object target)
    {
        if (target is Transform)
        {
            return (Transform)target;
        }
        if (target is Component)
        {
            return ((Component)target).transform;
        }
        if (target is GameObject)
        {
            return ((GameObject)target).transform;
        }
        throw new ArgumentException("GoKit: a transform tween needs a Transform, Component or GameObject target, not " + target.GetType().Name);
    }
}
