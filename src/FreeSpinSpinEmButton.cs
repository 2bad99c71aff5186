/*
 * Forwards a click on its GameObject to the free-spin UI's start handler.
 */
using UnityEngine;

public class FreeSpinSpinEmButton : MonoBehaviour
{
	private void OnClick()
	{
		FreeSpinUI.Instance.OnStartFreeSpinPressed();
	}
}
