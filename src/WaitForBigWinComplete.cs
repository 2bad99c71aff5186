/*
 * Defines a component type that declares no members at all.
 */
using UnityEngine;

public class WaitForBigWinComplete : MonoBehaviour
{
}
