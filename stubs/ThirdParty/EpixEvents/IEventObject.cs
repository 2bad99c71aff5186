// Working replacement of EpixCode's IEventObject, written for this project.

/// <summary>What an event listener is handed when the event is dispatched (global namespace, so files with only `using UnityEngine;` reach it).</summary>
public interface IEventObject
{
}
