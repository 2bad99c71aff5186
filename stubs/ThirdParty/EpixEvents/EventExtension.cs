// Working replacement of EpixCode's EventExtension, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.EpixCode.Util.Events;
using UnityEngine;

/// <summary>
/// Event listeners kept per dispatcher and event name. A listener object registers a callback for
/// an event of a dispatcher (a component stands for its GameObject), or for an event of any
/// dispatcher (global). DispatchEvent calls the callbacks, higher priority first and otherwise in
/// the order they were added; listeners or dispatchers that were destroyed are dropped. In the
/// global namespace, so files with only `using UnityEngine;` reach its extension methods.
/// </summary>
public static class EventExtension
{
    private static readonly List<EventListenerEntry> entries = new List<EventListenerEntry>();
    private static long nextOrder;

    public static void AddEventListener(this UnityEngine.Object listener, string eventName, UnityEngine.Object dispatcher, Action<IEventObject> callback, int priority = 0)
    {
        if (ReferenceEquals(dispatcher, null))
        {
            throw new ArgumentNullException("dispatcher");
        }
        Add(listener, eventName, DispatcherKey(dispatcher), callback, priority);
    }

    /// <summary>Removes the registration made with the same listener, event, dispatcher and callback method.</summary>
    public static void RemoveEventListener(this UnityEngine.Object listener, string eventName, UnityEngine.Object dispatcher, Action<EpixEvents.EventObject> callback)
    {
        entries.RemoveAll(e => e.Matches(listener, eventName, DispatcherKey(dispatcher), callback));
    }

    public static void AddGlobalEventListener(this UnityEngine.Object listener, string eventName, Action<IEventObject> callback, int priority = 0)
    {
        Add(listener, eventName, null, callback, priority);
    }

    public static void RemoveGlobalEventListener(this UnityEngine.Object listener, string eventName, Action<EpixEvents.EventObject> callback)
    {
        entries.RemoveAll(e => e.Matches(listener, eventName, null, callback));
    }

    /// <summary>Calls the listeners of this dispatcher's event and the global listeners of the event.</summary>
    public static void DispatchEvent(this UnityEngine.Object dispatcher, string eventName)
    {
        UnityEngine.Object key = DispatcherKey(dispatcher);
        entries.RemoveAll(e => !e.Alive);
        EventListenerEntry[] called = entries
            .Where(e => e.eventName == eventName && (ReferenceEquals(e.dispatcher, null) || ReferenceEquals(e.dispatcher, key)))
            .OrderByDescending(e => e.priority)
            .ThenBy(e => e.order)
            .ToArray();
        EpixEvents.EventObject eventObject = new EpixEvents.EventObject();
        foreach (EventListenerEntry entry in called)
        {
            if (entries.Contains(entry) && entry.Alive)
            {
                entry.callback(eventObject);
            }
        }
    }

    private static void Add(UnityEngine.Object listener, string eventName, UnityEngine.Object dispatcher, Action<IEventObject> callback, int priority)
    {
        entries.RemoveAll(e => !e.Alive || e.Matches(listener, eventName, dispatcher, callback));
        entries.Add(new EventListenerEntry(listener, eventName, dispatcher, callback, priority, nextOrder++));
    }

    private static UnityEngine.Object DispatcherKey(UnityEngine.Object dispatcher)
    {
        Component component = dispatcher as Component;
        return ReferenceEquals(component, null) ? dispatcher : component.gameObject;
    }
}
