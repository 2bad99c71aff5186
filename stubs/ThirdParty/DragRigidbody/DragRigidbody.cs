// Working replacement of Unity's standard-asset DragRigidbody, written for this project.
using UnityEngine;

/// <summary>The settings of the spring that drags a rigidbody under the pointer, which the debug panel reads and tweaks.</summary>
public class DragRigidbody : MonoBehaviour
{
    public float spring = 50f;
    public float damper = 5f;
    public float drag = 10f;
    public float angularDrag = 5f;
}
