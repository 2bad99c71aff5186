// A working replacement of NGUI's UICenterOnChild written for this project.
using UnityEngine;

/// <summary>
/// Put on the parent of a draggable panel's items: Recenter moves the panel so the active item
/// nearest to the centre of its clipping rectangle sits in that centre.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
    public void Recenter()
    {
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag == null)
        {
            return;
        }
        UIPanel panel = drag.GetComponent<UIPanel>();
        if (panel == null)
        {
            return;
        }
        Transform panelTransform = panel.transform;
        Vector4 clip = panel.clipRange;
        Vector3 centre = panelTransform.TransformPoint(new Vector3(clip.x, clip.y, 0f));

        Transform closest = null;
        float best = float.MaxValue;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            float distance = Vector3.Distance(child.position, centre);
            if (distance < best)
            {
                best = distance;
                closest = child;
            }
        }
        if (closest == null)
        {
            return;
        }

        // The difference in the panel's own space; locked axes of the drag do not move.
        Vector3 offset = panelTransform.InverseTransformPoint(closest.position) - new Vector3(clip.x, clip.y, 0f);
        offset.x = drag.scale.x == 0f ? 0f : offset.x;
        offset.y = drag.scale.y == 0f ? 0f : offset.y;
        offset.z = 0f;

        // The panel moves and its clipping rectangle moves back by as much, so the clipped area stays put.
        panelTransform.localPosition = panelTransform.localPosition - panelTransform.localRotation * Vector3.Scale(offset, panelTransform.localScale);
        panel.clipRange = new Vector4(clip.x + offset.x, clip.y + offset.y, clip.z, clip.w);
    }
}
