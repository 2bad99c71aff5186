// Working replacement of EpixCode's listener records, written for this project.
using System;

namespace Com.EpixCode.Util.Events
{
    /// <summary>One registration: who listens, for which event of which dispatcher (null: of any), with what callback.</summary>
    internal sealed class EventListenerEntry
    {
        internal readonly UnityEngine.Object listener;
        internal readonly string eventName;
        internal readonly UnityEngine.Object dispatcher;
        internal readonly Action<IEventObject> callback;
        internal readonly int priority;
        internal readonly long order;

        internal EventListenerEntry(UnityEngine.Object listener, string eventName, UnityEngine.Object dispatcher, Action<IEventObject> callback, int priority, long order)
        {
            this.listener = listener;
            this.eventName = eventName;
            this.dispatcher = dispatcher;
            this.callback = callback;
            this.priority = priority;
            this.order = order;
        }

        /// <summary>Same listener, event, dispatcher and callback (the same target and method).</summary>
        internal bool Matches(UnityEngine.Object otherListener, string otherEventName, UnityEngine.Object otherDispatcher, Delegate otherCallback)
        {
            return ReferenceEquals(listener, otherListener)
                && eventName == otherEventName
                && ReferenceEquals(dispatcher, otherDispatcher)
                && otherCallback != null
                && ReferenceEquals(callback.Target, otherCallback.Target)
                && callback.Method == otherCallback.Method;
        }

        /// <summary>False once its listener or its dispatcher is destroyed.</summary>
        internal bool Alive
        {
            get
            {
                return listener && (ReferenceEquals(dispatcher, null) || dispatcher);
            }
        }
    }
}
