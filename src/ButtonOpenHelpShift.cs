/*
 * Opens the support screen through the HelpshiftPlugin singleton on a click message.
 */
using UnityEngine;

public class ButtonOpenHelpShift : MonoBehaviour {

    [SerializeField]
    private bool isFeedbackPrompt;

    private void OnClick()
    {
        HelpshiftPlugin.Instance.ShowSupport(); 
    }
}
