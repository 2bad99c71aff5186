// Working replacement of GoKit's hidden driver object, written for this project.
using UnityEngine;

/// <summary>The hidden behaviour whose Update advances Go's tweens.</summary>
internal sealed class GoKitRunner : MonoBehaviour
{
    private void Update()
    {
        Go.update(Time.deltaTime);
    }
}
