using UnityEngine;

/// <summary>
/// Marks an object that GameControlUI hides while bonus spins run.
/// </summary>
public class HideDuringBonusSpins : MonoBehaviour
{
}
