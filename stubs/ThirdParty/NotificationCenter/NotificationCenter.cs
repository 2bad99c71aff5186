// Working replacement of Prime31's NotificationCenter, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Observers register for a notification name; posting it calls on each observer, in the order
/// they registered, the method of that name, as SendMessage would: public or private, taking the
/// Notification or nothing, a method returning IEnumerator started as a coroutine. Destroyed
/// observers are dropped and observers on inactive objects skipped.
/// </summary>
public class NotificationCenter
{
    private const BindingFlags MethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    private static NotificationCenter defaultCenter;
    private readonly Dictionary<string, List<MonoBehaviour>> observers = new Dictionary<string, List<MonoBehaviour>>();

    public static NotificationCenter DefaultCenter
    {
        get
        {
            if (defaultCenter == null)
            {
                defaultCenter = new NotificationCenter();
            }
            return defaultCenter;
        }
    }

    /// <summary>Registers the observer for the name; registering it twice changes nothing.</summary>
    public void AddObserver(MonoBehaviour observer, string name)
    {
        List<MonoBehaviour> list;
        if (!observers.TryGetValue(name, out list))
        {
            list = new List<MonoBehaviour>();
            observers[name] = list;
        }
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    public void RemoveObserver(MonoBehaviour observer, string name)
    {
        List<MonoBehaviour> list;
        if (observers.TryGetValue(name, out list))
        {
            list.Remove(observer);
        }
    }

    public void PostNotification(object sender, string name)
    {
        PostNotification(sender, name, null);
    }

    public void PostNotification(object sender, string name, Hashtable data)
    {
        List<MonoBehaviour> list;
        if (!observers.TryGetValue(name, out list))
        {
            return;
        }
        list.RemoveAll(o => !o);
        Notification notification = new Notification(sender, name, data);
        foreach (MonoBehaviour observer in list.ToArray())
        {
            if (observer && list.Contains(observer) && observer.gameObject.activeInHierarchy)
            {
                Deliver(observer, notification);
            }
        }
    }

    private static void Deliver(MonoBehaviour observer, Notification notification)
    {
        MethodInfo method = FindReceiver(observer.GetType(), notification.name);
        if (method == null)
        {
            return;
        }
        if (typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
        {
            observer.StartCoroutine(notification.name, notification);
            return;
        }
        try
        {
            method.Invoke(observer, method.GetParameters().Length == 0 ? null : new object[] { notification });
        }
        catch (TargetInvocationException e)
        {
            Exception cause = e.InnerException ?? e;
            EngineLoop.Exceptions.Add(cause);
            Debug.LogException(cause);
        }
    }

    /// <summary>The method of that name taking a Notification, or else taking nothing, nearest the observer's own class.</summary>
    private static MethodInfo FindReceiver(Type type, string name)
    {
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            MethodInfo withoutParameter = null;
            foreach (MethodInfo m in t.GetMethods(MethodFlags))
            {
                if (m.Name != name || m.IsGenericMethodDefinition)
                {
                    continue;
                }
                ParameterInfo[] parameters = m.GetParameters();
                if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(typeof(Notification)))
                {
                    return m;
                }
                if (parameters.Length == 0)
                {
                    withoutParameter = m;
                }
            }
            if (withoutParameter != null)
            {
                return withoutParameter;
            }
        }
        return null;
    }
}
