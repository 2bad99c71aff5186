using UnityEngine;

/// <summary>
/// Put on the parent of a draggable panel's items: RecenterOnGameObject moves the panel so the
/// given item sits in the centre of its clipping rectangle.
/// </summary>
public class UICenterOnTarget : MonoBehaviour
{
	public void RecenterOnGameObject(GameObject target)
	{
		UIDraggablePanel drag = GetComponentInParent<UIDraggablePanel>();
		UIPanel panel = drag.GetComponent<UIPanel>();
		Transform panelTransform = panel.transform;
		Vector4 clip = panel.clipRange;

		// The target's offset from the clip centre in the panel's own space; locked axes of the
		// drag do not move.
		Vector3 offset = panelTransform.InverseTransformPoint(target.transform.position) - new Vector3(clip.x, clip.y, 0f);
		offset.x = drag.scale.x == 0f ? 0f : offset.x;
		offset.y = drag.scale.y == 0f ? 0f : offset.y;
		offset.z = 0f;

		// The panel moves and its clipping rectangle moves back by as much, so the clipped area
		// stays put.
		panelTransform.localPosition = panelTransform.localPosition - panelTransform.localRotation * Vector3.Scale(offset, panelTransform.localScale);
		panel.clipRange = new Vector4(clip.x + offset.x, clip.y + offset.y, clip.z, clip.w);
	}
}
