using UnityEngine;

/// <summary>
/// The click on a lobby machine: handed to its MachineDisplayRoot. With a viewing camera set, a
/// machine whose centre lies off the screen is not clicked.
/// </summary>
public class MachineButton : MonoBehaviour
{
	[HideInInspector]
	public Camera viewingCamera;

	void OnClick()
	{
		if (viewingCamera != null && !IsOnScreen())
		{
			return;
		}
		GetComponent<MachineDisplayRoot>().DoClick();
	}

	private bool IsOnScreen()
	{
		Vector3 point = viewingCamera.WorldToScreenPoint(transform.position);
		return point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height;
	}
}
