/*
 * Hides this GameObject once the linked popup list has opened and then closed again, checked every
 * frame.
 */
using UnityEngine;

public class DeactivateWhenPopupIsClosed : MonoBehaviour 
{
	public UIPopupList popupList = null;
	
	bool		hasOpened = false;
		
	void	Start()
	{
		
	}
	
	void	Update()
	{
		if (hasOpened == false)
		{
			if (popupList.isOpen == true)
			{
				hasOpened = true;
			}
		}
		else
		{
			if (popupList.isOpen == false)
			{
				hasOpened = false;
				NGUITools.SetActive(gameObject, false);
			}
		}
	}

}
