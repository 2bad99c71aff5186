using UnityEngine;

/// <summary>
/// Marks a carousel item that can drag the carousel.
/// </summary>
public class UICarouselDraggableItem : MonoBehaviour
{
}
