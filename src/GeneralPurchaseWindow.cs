using UnityEngine;

/// <summary>
/// The in-game "get more" purchase window, looked up by GameControlUI.OnButtonGetMorePressed. It
/// holds no behaviour of its own.
/// </summary>
public class GeneralPurchaseWindow : MonoBehaviour
{
}
