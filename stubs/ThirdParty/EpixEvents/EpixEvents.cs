// Working replacement of EpixCode's EpixEvents, written for this project.
namespace Com.EpixCode.Util.Events
{
    /// <summary>Holds the event object type that callers name as EpixEvents.EventObject.</summary>
    public static class EpixEvents
    {
        /// <summary>The event handed to each listener of a dispatch.</summary>
        public class EventObject : IEventObject
        {
        }
    }
}
