/*
 * On click, passes its serialized state to QuitConfirmPopup.Show.
 */
using UnityEngine;

public class QuitConfirmButton : MonoBehaviour 
{
    [SerializeField]
    private bool state = true;
	
    void OnClick() 
    {
        QuitConfirmPopup.Show(state);
    }
   
}
