using UnityEngine;

/// <summary>
/// The grid of the older lobby that holds the machine cells; GameControlUI looks it up.
/// </summary>
public class MenuGrid : MonoBehaviour
{
}
